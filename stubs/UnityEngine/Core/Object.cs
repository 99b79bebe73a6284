// Stand-in for the Unity engine (UnityEngine.Object): written from the project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// No flag values are defined in this stub, unlike Unity's HideFlags, which has members such as
    /// None, HideInHierarchy and DontSave.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
    }

    public class Object
    {
        static int s_NextInstanceID;

        internal int m_InstanceID = ++s_NextInstanceID;
        internal bool m_Destroyed;
        internal string m_Name = "";

        public Object()
        {
        }

        public string name
        {
            get
            {
                var c = this as Component;
                if (c != null)
                    return c.m_GameObject != null ? c.m_GameObject.m_Name : "";
                return m_Name;
            }
            set
            {
                var c = this as Component;
                if (c != null)
                {
                    if (c.m_GameObject != null)
                        c.m_GameObject.m_Name = value;
                    return;
                }
                m_Name = value ?? "";
            }
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && ReferenceEquals(o, null))
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // Called by the engine when the object is destroyed; subclasses of the stand-in may clean up.
        internal virtual void OnEngineDestroy()
        {
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
                return;
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            // A child object here moves its whole root to the persistent scene, unlike Unity,
            // which warns that DontDestroyOnLoad only works for root objects or components on
            // them.
            go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Engine.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, null, true, position, rotation);
        }

        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextInstanceID;
            copy.m_Destroyed = false;
            return copy;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in Engine.FindObjects(typeof(T), false))
                return (T)o;
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindObjects(type, false))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.FindObjects(typeof(T), false))
                list.Add((T)o);
            return list.ToArray();
        }
    }
}
