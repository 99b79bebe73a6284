// Stand-in for the Unity engine (UnityEngine.ScriptableObject, TextAsset, Resources): written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = CreateQuiet(type);
            if (so != null)
                Awaken(so);
            return so;
        }

        internal static ScriptableObject CreateQuiet(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static void Awaken(ScriptableObject so)
        {
            Engine.CallScriptableObjectMessage(so, "Awake");
            Engine.CallScriptableObjectMessage(so, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return (byte[])m_Bytes.Clone(); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    // Reads the Resources folders next to the program: a ScriptableObject is "<path>.json" naming its class in
    // "$type"; a TextAsset is a text or bytes file. Anything else (prefabs, sprites, sounds) is absent: null.
    public static class Resources
    {
        /// <summary>
        /// Unity also imports .fnt files as TextAssets; here a resource that has only a .fnt file
        /// is not found.
        /// </summary>
        static readonly string[] k_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        public static readonly List<string> Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || systemTypeInstance == null)
                return null;
            path = path.Replace('\\', '/').Trim('/');
            Object cached;
            if (s_Cache.TryGetValue(path, out cached) && cached != null && systemTypeInstance.IsInstanceOfType(cached))
                return cached;
            var asset = LoadFile(path, systemTypeInstance);
            if (asset != null)
                s_Cache[path] = asset;
            else if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                Debug.LogWarning("Resources: the prefab '" + path + "' is engine content that is not here.");
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            bool wantsScriptable = type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type);
            bool wantsText = type.IsAssignableFrom(typeof(TextAsset));
            if (!wantsScriptable && !wantsText)
                return null;
            var name = Path.GetFileName(path);
            if (wantsScriptable)
            {
                var json = FindFile(path + ".json");
                if (json != null)
                {
                    var so = LoadScriptable(json);
                    if (so != null && type.IsInstanceOfType(so))
                    {
                        so.name = name;
                        return so;
                    }
                }
            }
            if (wantsText)
            {
                foreach (var ext in k_TextExtensions)
                {
                    var file = FindFile(path + ext);
                    if (file != null)
                        return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
            }
            return null;
        }

        static string FindFile(string relative)
        {
            foreach (var root in Roots)
            {
                var full = Path.Combine(root, relative);
                if (File.Exists(full))
                    return full;
            }
            return null;
        }

        static ScriptableObject LoadScriptable(string file)
        {
            JObject obj;
            try
            {
                obj = JObject.Parse(File.ReadAllText(file));
            }
            catch (Exception)
            {
                return null;
            }
            var typeName = (string)obj["$type"];
            if (typeName == null)
                return null;
            var type = FindType(typeName);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Resources: no ScriptableObject class '" + typeName + "' for " + file);
                return null;
            }
            obj.Remove("$type");
            var so = ScriptableObject.CreateQuiet(type);
            if (so == null)
                return null;
            JsonUtility.Populate(obj, so);
            ScriptableObject.Awaken(so);
            return so;
        }

        // A class by full or short name in any loaded assembly.
        internal static Type FindType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found))
                return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = asm.GetType(name, false);
                if (found != null)
                    break;
            }
            if (found == null)
            {
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = asm.GetTypes();
                    }
                    catch (System.Reflection.ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (var t in types)
                    {
                        if (t != null && t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t))
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                        break;
                }
            }
            if (found != null)
                s_Types[name] = found;
            return found;
        }

        /// <summary>
        /// Here the object is only dropped from the cache, so the next Load of its path reads the
        /// file again and gives a new object; the argument is not checked, while Unity refuses
        /// GameObjects and Components.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<string, Object>>(s_Cache))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                    s_Cache.Remove(pair.Key);
            }
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }
    }
}
