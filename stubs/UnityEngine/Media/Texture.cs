// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, Sprite): written from the project's
// callers. Textures hold their size and pixels in memory; nothing is uploaded or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public FilterMode filterMode = FilterMode.Bilinear;

        public virtual int width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public virtual int height
        {
            get { return m_height; }
            set { m_height = value; }
        }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        byte[] m_encoded;

        public TextureFormat format = TextureFormat.RGBA32;
        public int mipmapCount = 1;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            this.mipmapCount = mipmap ? 1 + (int)Math.Log(Math.Max(1, Math.Max(width, height)), 2) : 1;
            Resize(width, height);
        }

        public bool Resize(int width, int height)
        {
            m_width = Math.Max(0, width);
            m_height = Math.Max(0, height);
            m_pixels = new Color[m_width * m_height];
            return true;
        }

        public void SetPixels(Color[] colors)
        {
            // Copies only as many colors as both arrays hold, so a short array leaves the
            // remaining pixels as they were and a long one is cut off, where Unity rejects an
            // array smaller than the texture.
            Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
        }

        // No image decoder here: the bytes are kept as they are and the size is
        // read from a PNG header when there is one.
        public bool LoadImage(byte[] data)
        {
            m_encoded = data != null ? (byte[])data.Clone() : new byte[0];
            if (m_encoded.Length >= 24 && m_encoded[0] == 0x89 && m_encoded[1] == (byte)'P' && m_encoded[2] == (byte)'N' && m_encoded[3] == (byte)'G')
            {
                int w = (m_encoded[16] << 24) | (m_encoded[17] << 16) | (m_encoded[18] << 8) | m_encoded[19];
                int h = (m_encoded[20] << 24) | (m_encoded[21] << 16) | (m_encoded[22] << 8) | m_encoded[23];
                // A PNG header giving a zero or negative side, or more than 16M pixels, keeps the
                // previous size and pixels, and any non-PNG data keeps them too, so a JPEG is not
                // sized at all, unlike Unity, which decodes both PNG and JPEG.
                if (w > 0 && h > 0 && (long)w * h <= 16 * 1024 * 1024)
                    Resize(w, h);
            }
            // Answers true for any bytes, even ones that are no image, where Unity returns false
            // when it cannot decode them.
            return true;
        }

        public static Texture2D whiteTexture
        {
            get
            {
                // Builds a new 4x4 texture on each get, where Unity returns one shared built-in
                // white texture.
                var t = new Texture2D(4, 4);
                var pixels = new Color[16];
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i] = Color.white;
                t.SetPixels(pixels);
                return t;
            }
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_pool = new List<RenderTexture>();

        public int depth;
        public RenderTextureFormat format = RenderTextureFormat.Default;
        bool m_created;

        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            m_width = width;
            m_height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            lock (s_pool)
            {
                for (int i = 0; i < s_pool.Count; i++)
                {
                    RenderTexture rt = s_pool[i];
                    if (rt.width == width && rt.height == height && rt.depth == depthBuffer && rt.format == format)
                    {
                        s_pool.RemoveAt(i);
                        return rt;
                    }
                }
            }
            var created = new RenderTexture(width, height, depthBuffer, format);
            created.name = "TempBuffer " + width + "x" + height;
            return created;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (ReferenceEquals(temp, null))
                return;
            lock (s_pool)
            {
                if (!s_pool.Contains(temp))
                    s_pool.Add(temp);
            }
        }

        public bool Create()
        {
            m_created = true;
            return true;
        }
    }

    public enum SpriteMeshType
    {
        Tight = 1
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        // pivot is given relative to the rect (0..1) and kept in pixels, as the engine reports it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null)
                return null;
            var sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
            sprite.border = border;
            return sprite;
        }

        public Rect textureRect
        {
            get { return rect; }
        }
    }
}
