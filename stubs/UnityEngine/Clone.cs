// Stand-in for Unity's Object.Instantiate and serializer defaults (no engine here): tree cloning with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags AllDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 7;
        private static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject;
            if (src is null && original is Component)
            {
                src = ((Component)original).m_GameObject;
            }
            if (src is null)
            {
                Object copy = original.CloneShallow();
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneObject(src, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            clone.m_Name = src.m_Name + "(Clone)";
            Transform st = src.m_Transform;
            Transform ct = clone.m_Transform;
            if (position.HasValue)
            {
                if (!(parent is null))
                {
                    ct.SetParent(parent, false);
                }
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            else
            {
                if (parent is null || worldStays)
                {
                    ct.m_LocalPosition = st.position;
                    ct.m_LocalRotation = st.rotation;
                    ct.m_LocalScale = st.lossyScale;
                }
                if (!(parent is null))
                {
                    ct.SetParent(parent, worldStays);
                }
            }
            if (parent is null || parent.m_GameObject.m_Live)
            {
                Runtime.MakeLive(clone);
                Runtime.ActivateTree(clone);
            }
            return map[original];
        }

        private static GameObject CloneObject(GameObject src, Transform parentClone, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.m_Name, src.m_Transform.GetType(), false);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.m_Tag = src.m_Tag;
            g.m_Layer = src.m_Layer;
            g.hideFlags = src.hideFlags;
            map[src] = g;
            map[src.m_Transform] = g.m_Transform;
            Transform t = g.m_Transform;
            t.m_LocalPosition = src.m_Transform.m_LocalPosition;
            t.m_LocalRotation = src.m_Transform.m_LocalRotation;
            t.m_LocalScale = src.m_Transform.m_LocalScale;
            if (!(parentClone is null))
            {
                t.m_Parent = parentClone;
                parentClone.m_Children.Add(t);
            }
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                if (sc.m_Destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                cc.m_GameObject = g;
                g.m_Components.Add(cc);
                map[sc] = cc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (!child.m_Destroyed)
                {
                    CloneObject(child.m_GameObject, t, map);
                }
            }
            return g;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == s_Engine;
            for (Type t = src.GetType(); !IsCore(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllDeclared))
                {
                    // For engine components every instance field except delegates and UnityEvents
                    // is copied, and for other scripts only serialized fields are copied.
                    // UnityEvent fields are never copied, so the clone keeps only what its own
                    // constructor and InitSerializedDefaults give it. Unity's Instantiate instead
                    // carries over an event's persistent listeners and drops only those added at
                    // run time.
                    if (engine ? !IsDelegate(f.FieldType) && !IsUnityEvent(f.FieldType) : IsSerializedField(f) && IsSerializableType(f.FieldType))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, engine, 0));
                    }
                }
            }
            if (src is Behaviour)
            {
                ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
            }
            if (!engine)
            {
                InitSerializedDefaults(dst);
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (v == null)
            {
                return null;
            }
            Object o = v as Object;
            if (!(o is null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type vt = v.GetType();
            if (vt.IsValueType || v is string || v is Delegate || depth > MaxDepth)
            {
                return v;
            }
            if (vt.IsArray)
            {
                Array a = (Array)v;
                if (vt.GetArrayRank() != 1)
                {
                    return a.Clone();
                }
                Array copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), map, engine, depth + 1), i);
                }
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)v)
                {
                    copy.Add(CopyValue(item, map, engine, depth + 1));
                }
                return copy;
            }
            if (engine && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    copy[e.Key] = CopyValue(e.Value, map, engine, depth + 1);
                }
                return copy;
            }
            if (IsSerializableClass(vt))
            {
                // The copy is built from the value's runtime type, so a subclass instance held in
                // a field declared as its base class stays a subclass with all its extra fields.
                // Unity's serializer, without SerializeReference, writes such a field by its
                // declared type, so there the clone gets a base-class object.
                object copy = CreateInstance(vt);
                for (Type t = vt; !IsCore(t); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(AllDeclared))
                    {
                        if (engine ? !IsDelegate(f.FieldType) && !IsUnityEvent(f.FieldType) : IsSerializedField(f) && IsSerializableType(f.FieldType))
                        {
                            f.SetValue(copy, CopyValue(f.GetValue(v), map, engine, depth + 1));
                        }
                    }
                }
                return copy;
            }
            return v;
        }

        internal static void InitSerializedDefaults(Component c)
        {
            if (c.GetType().Assembly != s_Engine)
            {
                InitDefaults(c, 0);
            }
        }

        private static void InitDefaults(object obj, int depth)
        {
            for (Type t = obj.GetType(); !IsCore(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllDeclared))
                {
                    if (!IsSerializedField(f))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    object v = f.GetValue(obj);
                    if (v == null)
                    {
                        if (ft == typeof(string))
                        {
                            v = "";
                        }
                        else if (ft.IsArray && IsSerializableType(ft))
                        {
                            v = Array.CreateInstance(ft.GetElementType(), 0);
                        }
                        else if (ft.IsGenericType && IsSerializableType(ft))
                        {
                            v = Activator.CreateInstance(ft);
                        }
                        else if (IsSerializableClass(ft) || (IsUnityEvent(ft) && !ft.IsAbstract))
                        {
                            v = CreateInstance(ft);
                        }
                        else
                        {
                            continue;
                        }
                        f.SetValue(obj, v);
                    }
                    if (IsSerializableClass(ft) && depth < MaxDepth)
                    {
                        InitDefaults(v, depth + 1);
                    }
                }
            }
        }

        private static object CreateInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        private static bool IsCore(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        }

        private static bool IsDelegate(Type t)
        {
            return typeof(Delegate).IsAssignableFrom(t);
        }

        private static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.Name == "UnityEventBase" && t.Namespace == "UnityEngine.Events")
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (IsDelegate(t))
            {
                return false;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElementType(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return t.Assembly == s_Engine || t.IsDefined(typeof(SerializableAttribute), false);
            }
            return IsSerializableClass(t);
        }

        private static bool IsElementType(Type e)
        {
            return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
        }

        private static bool IsSerializableClass(Type t)
        {
            if (!t.IsClass || t.IsAbstract || t.ContainsGenericParameters || typeof(Object).IsAssignableFrom(t) || IsDelegate(t) || IsUnityEvent(t))
            {
                return false;
            }
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System")))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false)
                || (t.Assembly == s_Engine && (t.Name == "Gradient" || t.Name == "AnimationCurve"));
        }
    }
}
