// Stand-in for the Unity engine (UnityEngine.Material, UnityEngine.Shader): written from the project's callers.
// A material keeps its shader and named properties; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly List<string> s_names = new List<string>();

        public Shader()
        {
        }

        // Shaders are engine assets; any named shader is "found" (one instance per name).
        public static Shader Find(string name)
        {
            // No shader is ever missing here: an unknown name makes a new one, unlike Unity, where
            // Find gives null for a shader that is not in the build.
            if (string.IsNullOrEmpty(name))
                return null;
            Shader shader;
            if (!s_found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_found[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                int id;
                if (!s_ids.TryGetValue(name, out id))
                {
                    id = s_names.Count + 1;
                    s_ids[name] = id;
                    s_names.Add(name);
                }
                return id;
            }
        }

        internal static string IDToName(int id)
        {
            lock (s_ids)
            {
                return id >= 1 && id <= s_names.Count ? s_names[id - 1] : "#" + id;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_valueMap = new Dictionary<string, object>();
        HashSet<string> m_keywordSet = new HashSet<string>();
        Material m_owner;   // the material the maps belong to (a shallow clone gets its own copies)
        internal Component m_instanceOwner;     // the renderer this material was copied for by Renderer.material

        void Own()
        {
            if (!ReferenceEquals(m_owner, this))
            {
                m_valueMap = new Dictionary<string, object>(m_valueMap);
                m_keywordSet = new HashSet<string>(m_keywordSet);
                m_owner = this;
            }
        }

        Dictionary<string, object> m_values
        {
            get { Own(); return m_valueMap; }
        }

        HashSet<string> m_keywords
        {
            get { Own(); return m_keywordSet; }
        }

        public Shader shader;
        /// <summary>
        /// This reads back -1 until it is set, whereas Unity's getter gives the shader's own queue
        /// for a material that does not override it.
        /// </summary>
        public int renderQueue = -1;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            if (source == null)
                return;
            source.Own();
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (var kv in source.m_values)
                m_values[kv.Key] = kv.Value;
            foreach (string k in source.m_keywords)
                m_keywords.Add(k);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        T Get<T>(string name, T fallback)
        {
            object value;
            return m_values.TryGetValue(name, out value) && value is T ? (T)value : fallback;
        }

        public void SetColor(string name, Color value) { m_values[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IDToName(nameID), value); }
        public Color GetColor(string name) { return Get(name, Color.white); }

        public void SetFloat(string name, float value) { m_values[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToName(nameID), value); }

        public void SetVector(string name, Vector4 value) { m_values[name] = value; }

        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }

        public void SetTextureOffset(string name, Vector2 value) { m_values[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
    }
}
