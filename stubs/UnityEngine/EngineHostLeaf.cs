// Stand-in for the engine's input and physics event delivery (no engine here): the host's clicks, typing, collisions and triggers.
using System;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            Button button = go.GetComponent<Button>();
            if (button == null || !button.enabled || !button.interactable)
            {
                return false;
            }
            Guarded(() => button.onClick.Invoke());
            return true;
        }

        public static bool Type(GameObject go, string text)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            InputField field = go.GetComponent<InputField>();
            if (field == null || !field.enabled || !field.interactable)
            {
                return false;
            }
            field.text = text;
            string value = field.text;
            Guarded(() => field.onValueChanged.Invoke(value));
            Guarded(() => field.onEndEdit.Invoke(value));
            return true;
        }

        public static void Collide(GameObject a, GameObject b)
        {
            if (a == null || b == null || !a.activeInHierarchy || !b.activeInHierarchy)
            {
                return;
            }
            // Unity's physics needs a Rigidbody and real contact, but here any two active objects
            // get OnCollisionEnter, and an object without a collider is given a BoxCollider. The
            // contact point is the midpoint of the two positions, and each receiver's normal
            // points from the other object toward it.
            Collider ca = ColliderOf(a);
            Collider cb = ColliderOf(b);
            if (!ca.enabled || !cb.enabled)
            {
                return;
            }
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            Collision forA = MakeCollision(b, cb, (pa + pb) * 0.5f, (pa - pb).normalized);
            Collision forB = MakeCollision(a, ca, (pa + pb) * 0.5f, (pb - pa).normalized);
            Deliver(a, "OnCollisionEnter", forA);
            Deliver(b, "OnCollisionEnter", forB);
        }

        public static void Trigger(GameObject a, GameObject b, bool enter = true)
        {
            if (a == null || b == null || !a.activeInHierarchy || !b.activeInHierarchy)
            {
                return;
            }
            // Unlike Unity, neither collider has to be marked as a trigger and no Rigidbody is
            // needed. As in Collide, an object without a collider gets a BoxCollider.
            Collider ca = ColliderOf(a);
            Collider cb = ColliderOf(b);
            if (!ca.enabled || !cb.enabled)
            {
                return;
            }
            string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
            Deliver(a, message, cb);
            Deliver(b, message, ca);
        }

        private static Collider ColliderOf(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            return c != null ? c : go.AddComponent<BoxCollider>();
        }

        private static Collision MakeCollision(GameObject other, Collider otherCollider, Vector3 point, Vector3 normal)
        {
            Collision c = new Collision();
            c.m_GameObject = other;
            c.m_Collider = otherCollider;
            c.m_Rigidbody = otherCollider.attachedRigidbody;
            c.m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal } };
            return c;
        }

        private static void Deliver(GameObject go, string message, object arg)
        {
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage(message, arg);
            }
        }

        private static void Guarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Runtime.LogException(e);
            }
        }
    }
}
