// Stand-in for the Unity engine (the player loop: object registry, lifecycle messages, destroy, Instantiate): written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        const BindingFlags k_Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        sealed class Messages
        {
            /// <summary>
            /// Only these nine messages are looked up, so FixedUpdate, OnGUI, OnApplicationFocus,
            /// OnValidate, physics callbacks and every other Unity message never run under this
            /// stub, while Unity sends them.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit;
        }

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, MethodInfo[]> s_ByName = new Dictionary<string, MethodInfo[]>();
        static readonly object[] s_NoArgs = new object[0];

        internal static bool s_InFrame;
        internal static int s_Destroying;

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static List<GameObject> GameObjects()
        {
            var list = new List<GameObject>(s_GameObjects.Count);
            foreach (var go in s_GameObjects)
            {
                if (!go.m_Destroyed)
                    list.Add(go);
            }
            return list;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in GameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        // ---- messages ----

        static Messages MessagesOf(Type type)
        {
            Messages m;
            if (s_Messages.TryGetValue(type, out m))
                return m;
            m = new Messages
            {
                Awake = FindMessage(type, "Awake", Type.EmptyTypes),
                OnEnable = FindMessage(type, "OnEnable", Type.EmptyTypes),
                Start = FindMessage(type, "Start", Type.EmptyTypes),
                Update = FindMessage(type, "Update", Type.EmptyTypes),
                LateUpdate = FindMessage(type, "LateUpdate", Type.EmptyTypes),
                OnDisable = FindMessage(type, "OnDisable", Type.EmptyTypes),
                OnDestroy = FindMessage(type, "OnDestroy", Type.EmptyTypes),
                OnApplicationPause = FindMessage(type, "OnApplicationPause", new[] { typeof(bool) }),
                OnApplicationQuit = FindMessage(type, "OnApplicationQuit", Type.EmptyTypes),
            };
            s_Messages[type] = m;
            return m;
        }

        static MethodInfo FindMessage(Type type, string name, Type[] args)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(name, k_Declared, null, args, null);
                if (m != null && !m.IsGenericMethodDefinition)
                    return m;
            }
            return null;
        }

        static object Call(Object target, MethodInfo method, object[] args = null)
        {
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, args ?? s_NoArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        // Calls a method by name (Invoke, StartCoroutine(string), ScriptableObject messages).
        internal static bool CallByName(object target, string name, object arg)
        {
            object result;
            return CallByName(target, name, arg, out result);
        }

        internal static bool CallByName(object target, string name, object arg, out object result)
        {
            result = null;
            var type = target.GetType();
            var key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo[] methods;
            if (!s_ByName.TryGetValue(key, out methods))
            {
                var found = new List<MethodInfo>();
                for (var t = type; t != null && found.Count == 0; t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(k_Declared))
                    {
                        // A method with one parameter also qualifies, and it is passed null when
                        // no argument is given and no parameterless overload exists; Unity's
                        // Invoke reports a method that takes parameters as one that couldn't be
                        // called.
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                            found.Add(m);
                    }
                }
                methods = found.ToArray();
                s_ByName[key] = methods;
            }
            if (methods.Length == 0)
                return false;
            MethodInfo pick = methods[0];
            foreach (var m in methods)
            {
                if (m.GetParameters().Length == (arg != null ? 1 : 0))
                    pick = m;
            }
            var args = pick.GetParameters().Length == 1 ? new[] { arg } : s_NoArgs;
            try
            {
                result = pick.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target as Object);
            }
            return true;
        }

        // ---- lifecycle ----

        static void Awake(MonoBehaviour mb)
        {
            mb.m_Awoken = true;
            s_Behaviours.Add(mb);
            Call(mb, MessagesOf(mb.GetType()).Awake);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (mb.m_Live)
                return;
            mb.m_Live = true;
            if (!mb.m_Started)
                mb.m_StartQueued = true;
            Call(mb, MessagesOf(mb.GetType()).OnEnable);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_Live)
                return;
            mb.m_Live = false;
            Call(mb, MessagesOf(mb.GetType()).OnDisable);
        }

        internal static void OnComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || !c.m_GameObject.activeInHierarchy)
                return;
            Awake(mb);
            if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                Enable(mb);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.m_GameObject.activeInHierarchy)
                return;
            if (!mb.m_Awoken)
                Awake(mb);
            if (mb.m_Enabled)
                Enable(mb);
            else
                Disable(mb);
        }

        // go has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || !go.activeInHierarchy)
                    continue;
                if (!mb.m_Awoken)
                    Awake(mb);
                if (mb.m_Enabled && !mb.m_Destroyed && go.activeInHierarchy)
                    Enable(mb);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && !child.m_GameObject.m_Destroyed && child.m_GameObject.activeInHierarchy)
                    Activate(child.m_GameObject);
            }
        }

        // go has just become inactive in the hierarchy.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                    continue;
                Disable(mb);
                Coroutines.StopAll(mb);
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && !child.m_GameObject.m_Destroyed)
                    Deactivate(child.m_GameObject);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            // Outside a frame and outside another destroy, a zero delay destroys the object before
            // this returns, so it reads as destroyed at once; Unity defers every Destroy until
            // after the current Update loop.
            if (!s_InFrame && s_Destroying == 0 && delay <= 0f)
            {
                DestroyNow(obj);
                return;
            }
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_PendingDestroy.Count; i++)
                {
                    if (s_PendingDestroy[i].Value <= Time.time)
                    {
                        due.Add(s_PendingDestroy[i].Key);
                        s_PendingDestroy.RemoveAt(i--);
                    }
                }
                if (due.Count == 0)
                    return;
                foreach (var o in due)
                    DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            s_Destroying++;
            try
            {
                if (obj is GameObject go)
                    DestroyGameObject(go);
                else if (obj is Transform)
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                else if (obj is Component c)
                    DestroyComponent(c);
                else
                {
                    if (obj is ScriptableObject)
                    {
                        CallByName(obj, "OnDisable", null);
                        CallByName(obj, "OnDestroy", null);
                    }
                    obj.m_Destroyed = true;
                    obj.OnEngineDestroy();
                }
            }
            finally
            {
                s_Destroying--;
            }
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                Disable(mb);
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.m_Awoken)
                    Call(mb, MessagesOf(mb.GetType()).OnDestroy);
            }
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.Remove(c);
            c.OnEngineDestroy();
        }

        static void DestroyGameObject(GameObject go)
        {
            var tree = new List<GameObject>();
            Collect(go.m_Transform, tree);
            if (go.activeInHierarchy)
            {
                foreach (var g in tree)
                {
                    foreach (var c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                            Disable(mb);
                    }
                }
            }
            foreach (var g in tree)
            {
                foreach (var c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                        if (mb.m_Awoken && !mb.m_Destroyed)
                            Call(mb, MessagesOf(mb.GetType()).OnDestroy);
                    }
                }
            }
            foreach (var g in tree)
            {
                foreach (var c in g.m_Components.ToArray())
                {
                    if (!c.m_Destroyed)
                    {
                        c.m_Destroyed = true;
                        c.OnEngineDestroy();
                    }
                }
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
            var t = go.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (var c in t.m_Children.ToArray())
                Collect(c, list);
        }

        // Destroys the roots that pass the filter, at once (scene load, reset).
        internal static void DestroyRoots(Func<GameObject, bool> filter)
        {
            foreach (var go in GameObjects())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && filter(go))
                    DestroyNow(go);
            }
        }

        // ---- frame ----

        internal static event Action EngineUpdate;

        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            s_InFrame = true;
            try
            {
                var handlers = EngineUpdate;
                if (handlers != null)
                {
                    foreach (Action h in handlers.GetInvocationList())
                    {
                        try
                        {
                            h();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
                RunStarts();
                foreach (var mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started && mb.m_Live && !mb.m_Destroyed)
                        Call(mb, MessagesOf(mb.GetType()).Update);
                }
                Invokes.Run();
                Coroutines.RunUpdate();
                foreach (var mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started && mb.m_Live && !mb.m_Destroyed)
                        Call(mb, MessagesOf(mb.GetType()).LateUpdate);
                }
                Coroutines.RunEndOfFrame();
            }
            finally
            {
                s_InFrame = false;
            }
            ProcessDestroys();
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            SceneManager.RunPending();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = s_Behaviours.FindAll(mb => mb.m_StartQueued && !mb.m_Started);
                if (pending.Count == 0)
                    return;
                foreach (var mb in pending)
                {
                    if (mb.m_Started || !mb.m_Live || mb.m_Destroyed)
                        continue;
                    mb.m_Started = true;
                    mb.m_StartQueued = false;
                    var routine = Call(mb, MessagesOf(mb.GetType()).Start) as IEnumerator;
                    if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                        mb.StartCoroutine(routine);
                }
            }
        }

        internal static void SendToAll(bool pause, bool quit)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
                    continue;
                var m = MessagesOf(mb.GetType());
                if (quit)
                    Call(mb, m.OnApplicationQuit);
                else
                    Call(mb, m.OnApplicationPause, new object[] { pause });
            }
        }

        internal static void Reset()
        {
            s_InFrame = false;
            // OnDestroy may make new objects (a singleton asked for while quitting): a few passes.
            for (int pass = 0; pass < 5 && GameObjects().Count > 0; pass++)
            {
                s_PendingDestroy.Clear();
                DestroyRoots(go => true);
            }
            s_PendingDestroy.Clear();
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            Coroutines.Clear();
            Invokes.Clear();
        }

        internal static void CallScriptableObjectMessage(ScriptableObject so, string name)
        {
            CallByName(so, name, null);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
            {
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = go ?? comp.m_GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = CopyTree(src, map, pairs);
            clone.m_Name = src.m_Name + "(Clone)";

            foreach (var p in pairs)
            {
                if (p.Key is ISerializationCallbackReceiver before)
                    before.OnBeforeSerialize();
                CopyFields(p.Key, p.Value, p.Key.GetType(), map);
                if (p.Key is Behaviour b)
                    ((Behaviour)p.Value).m_Enabled = b.m_Enabled;
                if (p.Value is ISerializationCallbackReceiver after)
                    after.OnAfterDeserialize();
            }

            var t = clone.m_Transform;
            var srcT = src.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (position.HasValue)
            {
                t.rotation = rotation.Value;
                t.position = position.Value;
            }
            else if (parent == null || worldPositionStays)
            {
                t.rotation = srcT.rotation;
                t.position = srcT.position;
            }
            if (clone.activeInHierarchy)
                Activate(clone);
            return go != null ? (Object)clone : (Object)map[comp];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.m_Name, true);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;
            if (src.m_Transform is RectTransform)
                dst.AddComponent(typeof(RectTransform), true);
            dst.m_Transform.CopyFrom(src.m_Transform);
            map[src.m_Transform] = dst.m_Transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                var cc = dst.AddComponent(c.GetType(), true);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                var cc = CopyTree(child.m_GameObject, map, pairs);
                cc.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return dst;
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(k_Declared))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!engine && !IsSerializedField(f))
                        continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        // Unity's rules for the fields it serializes (and so copies on Instantiate).
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral)
                return false;
            if (!(f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) && !f.IsDefined(typeof(SerializeField), false))
                return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return allowCollections && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollections && IsSerializableType(t.GetGenericArguments()[0], false);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || t.IsPointer)
                return false;
            if (IsEngineType(t))
                return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null in the clone, whereas Unity's serializer, which Instantiate
            // goes through, gives a field of a [Serializable] plain class a new instance instead
            // of null.
            if (value == null)
                return null;
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate || value is Type)
                return value;
            object done;
            if (map.TryGetValue(value, out done))
                return done;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, src.Count);
                map[value] = copy;
                foreach (var item in src)
                    copy.Add(CloneValue(item, map));
                return copy;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(type))
                return value;
            object plain;
            try
            {
                plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (Exception)
            {
                return value;
            }
            // Registering the copy in map keeps shared references shared, so two fields holding
            // one plain object hold one copy in the clone; Unity serializes plain classes by
            // value, giving each field its own copy unless SerializeReference is used.
            map[value] = plain;
            CopyFields(value, plain, type, map);
            return plain;
        }
    }

    // The host's driver: the part the engine plays around the scripts.
    public static class Player
    {
        // Raised once a frame after Time advanced and before the scripts' Update; engine components tick on it.
        internal static event Action EngineUpdate
        {
            add { Engine.EngineUpdate += value; }
            remove { Engine.EngineUpdate -= value; }
        }

        // Set by Application.Quit(); the host ends the run when it sees it.
        public static bool QuitRequested { get; internal set; }

        public static void RunInitializeOnLoadMethods(Assembly assembly, RuntimeInitializeLoadType loadType)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = Array.FindAll(e.Types, t => t != null);
            }
            foreach (var type in types)
            {
                if (type.ContainsGenericParameters)
                    continue;
                foreach (var m in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>(false);
                    if (attr == null || attr.loadType != loadType || m.GetParameters().Length != 0)
                        continue;
                    try
                    {
                        m.Invoke(null, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }
        }

        // One frame: Time advances, EngineUpdate, Start, Update, Invoke, coroutines, LateUpdate,
        // end-of-frame coroutines, deferred destroys, a scene load asked for during the frame.
        public static void Frame(float deltaTime = 1f / 30f)
        {
            Engine.Frame(deltaTime);
        }

        // Runs frames of deltaTime until the given seconds have passed (stops early once Application.Quit() was asked).
        public static void Advance(float seconds, float deltaTime = 1f / 30f)
        {
            if (deltaTime <= 0f)
                throw new ArgumentOutOfRangeException(nameof(deltaTime));
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / deltaTime - 1e-4));
            for (int i = 0; i < frames && !QuitRequested; i++)
                Engine.Frame(deltaTime);
        }

        // One frame in which the key was pressed: Input.GetKeyDown(key) is true during it.
        public static void PressKey(KeyCode key, float deltaTime = 1f / 30f)
        {
            Input.SetKeyDown(key, true);
            Engine.Frame(deltaTime);
            Input.SetKeyDown(key, false);
        }

        public static void Pause(bool paused)
        {
            Engine.SendToAll(paused, false);
        }

        // OnApplicationQuit to every script, as the engine does on quit.
        public static void Quit()
        {
            Engine.SendToAll(false, true);
        }

        // Destroys every object and resets Time, the scenes, the Resources cache and the quit flag.
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            SceneManager.Reset();
            Resources.ClearCache();
            QuitRequested = false;
        }
    }
}
