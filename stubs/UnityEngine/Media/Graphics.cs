// Stand-in for the Unity engine (UnityEngine.Graphics, GL, Gizmos, Handheld, Light): written from the project's
// callers. Nothing is drawn: the calls are no-ops and the settings are plain values.
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// No pixels are copied here, unlike Unity, where Blit copies the source texture into the
        /// destination render texture, through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
        }

        public static void SetRenderTarget(RenderTexture rt)
        {
            RenderTexture.active = rt;
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
        {
        }
    }

    public static class GL
    {
        public static bool invertCulling;

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Small = 2
    }

    public static class Handheld
    {
        internal static bool activityIndicatorShown;
        internal static AndroidActivityIndicatorStyle activityIndicatorStyle = AndroidActivityIndicatorStyle.DontShow;

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
            activityIndicatorStyle = style;
        }

        public static void StartActivityIndicator()
        {
            activityIndicatorShown = true;
        }

        public static void StopActivityIndicator()
        {
            activityIndicatorShown = false;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }
}
