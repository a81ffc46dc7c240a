// Stand-in for Unity's UnityEngine.GameObject (no engine here): components, active state, tags and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Live;
        internal bool m_Destroying;
        internal bool m_DontDestroy;
        internal string m_Tag = "Untagged";
        internal int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        internal GameObject(string name, Type transformType, bool live)
        {
            m_Name = name ?? "";
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (live)
            {
                m_Live = true;
                Runtime.Roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (GameObject g = this; ; )
                {
                    if (!g.m_ActiveSelf || g.m_Destroying || g.m_Destroyed)
                    {
                        return false;
                    }
                    Transform p = g.m_Transform.m_Parent;
                    if (p is null)
                    {
                        return true;
                    }
                    g = p.m_GameObject;
                }
            }
        }

        internal bool ActiveLive
        {
            get { return m_Live && activeInHierarchy; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored as the tag here; Unity throws when the tag is not defined in
            // the project's tag list.
            set { m_Tag = value ?? "Untagged"; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is kept as the layer here; Unity accepts only layers 0 to 31 and reports an
            // error for other values.
            set { m_Layer = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool before = ActiveLive;
            m_ActiveSelf = value;
            bool after = ActiveLive;
            if (before != after)
            {
                if (after)
                {
                    Runtime.ActivateTree(this);
                }
                else
                {
                    Runtime.DeactivateTree(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return UpgradeTransform(componentType);
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) is null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            // No DisallowMultipleComponent check is made, so a second copy of such a component is
            // added; Unity refuses the second copy and returns null.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            Cloner.InitSerializedDefaults(c);
            m_Components.Add(c);
            if (ActiveLive)
            {
                Runtime.Wake(c);
            }
            return c;
        }

        private Transform UpgradeTransform(Type type)
        {
            Transform old = m_Transform;
            if (type.IsInstanceOfType(old) || !old.GetType().IsAssignableFrom(type))
            {
                return old;
            }
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = this;
            t.m_Parent = old.m_Parent;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Children.AddRange(old.m_Children);
            foreach (Transform child in t.m_Children)
            {
                child.m_Parent = t;
            }
            if (!(t.m_Parent is null))
            {
                List<Transform> siblings = t.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = t;
            }
            m_Components[0] = t;
            m_Transform = t;
            old.m_Destroyed = true;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                T found = GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
            {
                if (t.m_GameObject.activeInHierarchy)
                {
                    T found = t.m_GameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed)
                {
                    continue;
                }
                MethodInfo m = Runtime.FindMessageTarget(c.GetType(), methodName, value);
                // A method name with no receiver on any component is silently ignored here, while
                // Unity's default SendMessage option logs an error when nothing receives the
                // message.
                if (m != null)
                {
                    object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                    Runtime.Call(c, m, args);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.IndexOf('/') >= 0)
            {
                Transform t = Runtime.FindPath(Runtime.RootTransforms(), name.TrimStart('/'), true);
                return t is null ? null : t.m_GameObject;
            }
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (go.m_Name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
