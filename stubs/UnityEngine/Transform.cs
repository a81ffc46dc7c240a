// Stand-in for Unity's UnityEngine.Transform and RectTransform (no engine here): hierarchy and local/world pose.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        protected internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        internal Transform Root
        {
            get
            {
                Transform t = this;
                while (!(t.m_Parent is null))
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, whereas
        /// Unity throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            for (Transform a = p; !(a is null); a = a.m_Parent)
            {
                if (ReferenceEquals(a, this))
                {
                    Debug.LogError("SetParent: cannot make " + name + " a child of its own descendant");
                    return;
                }
            }
            GameObject go = m_GameObject;
            bool wasActive = go.ActiveLive;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool ddol = Root.m_GameObject.m_DontDestroy;
            if (m_Parent is null)
            {
                Runtime.Roots.Remove(go);
            }
            else
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (p is null)
            {
                go.m_DontDestroy = ddol;
                if (go.m_Live)
                {
                    Runtime.Roots.Add(go);
                }
            }
            else
            {
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p is null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = go.ActiveLive;
            if (wasActive != nowActive)
            {
                if (nowActive)
                {
                    Runtime.ActivateTree(go);
                }
                else
                {
                    Runtime.DeactivateTree(go);
                }
            }
        }

        /// <summary>
        /// This only reorders children of a parent. On a root transform Siblings gives null and
        /// nothing moves, while Unity moves a root object to the front of its scene's root order.
        /// </summary>
        public void SetAsFirstSibling()
        {
            List<Transform> list = Siblings();
            if (list != null && list.Remove(this))
            {
                list.Insert(0, this);
            }
        }

        private List<Transform> Siblings()
        {
            return m_Parent is null ? null : m_Parent.m_Children;
        }

        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            if (n.StartsWith("/"))
            {
                return Runtime.FindPath(Runtime.RootTransforms(), n.Substring(1), false);
            }
            if (n.Length == 0)
            {
                return this;
            }
            return Runtime.FindPath(m_Children, n, false);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent is null ? m_LocalRotation : Normalize(m_Parent.rotation * m_LocalRotation); }
            set
            {
                Quaternion q = Normalize(value);
                m_LocalRotation = m_Parent is null ? q : Normalize(Quaternion.Inverse(m_Parent.rotation) * q);
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        /// <summary>
        /// This multiplies local scales axis by axis up the parent chain and ignores rotation.
        /// Unity derives lossyScale from the world matrix, so under a rotated parent with
        /// non-uniform scale the two give different values.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform p = m_Parent; !(p is null); p = p.m_Parent)
                {
                    s = new Vector3(s.x * p.m_LocalScale.x, s.y * p.m_LocalScale.y, s.z * p.m_LocalScale.z);
                }
                return s;
            }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            Vector3 v = m_LocalRotation * s + m_LocalPosition;
            return m_Parent is null ? v : m_Parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_Parent is null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 r = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = m_LocalRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = m_LocalRotation * AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            if (!(target is null))
            {
                LookAt(target.position);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 f = worldPosition - position;
            if (f.x * f.x + f.y * f.y + f.z * f.z < 1e-12f)
            {
                return;
            }
            rotation = LookRotation(f, new Vector3(0f, 1f, 0f));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-12 || double.IsNaN(n) || double.IsInfinity(n))
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }

        private static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (len < 1e-12)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin(half) / len;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        private static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        private static Vector3 Unit(Vector3 v)
        {
            double n = Math.Sqrt((double)v.x * v.x + (double)v.y * v.y + (double)v.z * v.z);
            return n < 1e-12 ? new Vector3(0f, 0f, 0f) : new Vector3((float)(v.x / n), (float)(v.y / n), (float)(v.z / n));
        }

        private static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = Unit(forward);
            Vector3 r = Unit(Cross(upwards, f));
            if (r.x == 0f && r.y == 0f && r.z == 0f)
            {
                r = Unit(Cross(new Vector3(0f, 0f, f.y > 0f ? -1f : 1f), f));
            }
            Vector3 u = Cross(f, r);
            double m00 = r.x, m01 = u.x, m02 = f.x;
            double m10 = r.y, m11 = u.y, m12 = f.y;
            double m20 = r.z, m21 = u.z, m22 = f.z;
            double trace = m00 + m11 + m22;
            double x, y, z, w;
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2;
                w = 0.25 * s; x = (m21 - m12) / s; y = (m02 - m20) / s; z = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2;
                w = (m21 - m12) / s; x = 0.25 * s; y = (m01 + m10) / s; z = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2;
                w = (m02 - m20) / s; x = (m01 + m10) / s; y = 0.25 * s; z = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2;
                w = (m10 - m01) / s; x = (m02 + m20) / s; y = (m12 + m21) / s; z = 0.25 * s;
            }
            return Normalize(new Quaternion((float)x, (float)y, (float)z, (float)w));
        }
    }

    /// <summary>
    /// This adds nothing to Transform, unlike Unity's RectTransform, which adds anchors, pivot and
    /// sizeDelta.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }
    }
}
