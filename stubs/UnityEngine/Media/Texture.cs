// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, Sprite): written from the project's
// callers. Textures hold their size and pixels in memory; nothing is uploaded or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        BGRA32 = 14,
        DXT1 = 10,
        DXT5 = 12,
        PVRTC_RGB4 = 32,
        PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34,
        ETC2_RGBA8 = 47
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        RGB565 = 4,
        ARGB4444 = 5,
        R8 = 16
    }

    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int anisoLevel = 1;
        public float mipMapBias;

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

        public Vector2 texelSize
        {
            get { return new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f); }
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

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap)
        {
        }

        public bool Resize(int width, int height)
        {
            m_width = Math.Max(0, width);
            m_height = Math.Max(0, height);
            m_pixels = new Color[m_width * m_height];
            return true;
        }

        public Color GetPixel(int x, int y)
        {
            if (m_width == 0 || m_height == 0)
                return Color.clear;
            x = Mathf.Clamp(x, 0, m_width - 1);
            y = Mathf.Clamp(y, 0, m_height - 1);
            return m_pixels[y * m_width + x];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            return GetPixel((int)(u * m_width), (int)(v * m_height));
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height)
                return;
            m_pixels[y * m_width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])m_pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[m_pixels.Length];
            for (int i = 0; i < m_pixels.Length; i++)
                result[i] = m_pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < m_pixels.Length; i++)
                m_pixels[i] = colors[i];
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        // No image decoder here: the bytes are kept as they are (EncodeToPNG gives them back) and the size is
        // read from a PNG header when there is one.
        public bool LoadImage(byte[] data)
        {
            m_encoded = data != null ? (byte[])data.Clone() : new byte[0];
            if (m_encoded.Length >= 24 && m_encoded[0] == 0x89 && m_encoded[1] == (byte)'P' && m_encoded[2] == (byte)'N' && m_encoded[3] == (byte)'G')
            {
                int w = (m_encoded[16] << 24) | (m_encoded[17] << 16) | (m_encoded[18] << 8) | m_encoded[19];
                int h = (m_encoded[20] << 24) | (m_encoded[21] << 16) | (m_encoded[22] << 8) | m_encoded[23];
                if (w > 0 && h > 0 && (long)w * h <= 16 * 1024 * 1024)
                    Resize(w, h);
            }
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            return LoadImage(data);
        }

        public byte[] EncodeToPNG()
        {
            return m_encoded != null ? (byte[])m_encoded.Clone() : new byte[0];
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToPNG();
        }

        public static Texture2D whiteTexture
        {
            get
            {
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
        public bool useMipMap;
        public bool autoGenerateMips = true;
        public int antiAliasing = 1;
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

        public static RenderTexture GetTemporary(int width, int height)
        {
            return GetTemporary(width, height, 0, RenderTextureFormat.Default);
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

        public void Release()
        {
            m_created = false;
        }

        public bool IsCreated()
        {
            return m_created;
        }

        public void DiscardContents()
        {
        }
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight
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

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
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

        public Vector2 textureRectOffset
        {
            get { return Vector2.zero; }
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public Vector2[] uv
        {
            get
            {
                float w = texture != null && texture.width > 0 ? texture.width : 1f;
                float h = texture != null && texture.height > 0 ? texture.height : 1f;
                return new Vector2[]
                {
                    new Vector2(rect.xMin / w, rect.yMax / h),
                    new Vector2(rect.xMax / w, rect.yMax / h),
                    new Vector2(rect.xMin / w, rect.yMin / h),
                    new Vector2(rect.xMax / w, rect.yMin / h)
                };
            }
        }
    }
}
