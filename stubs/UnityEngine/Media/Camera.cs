// Stand-in for the Unity engine (UnityEngine.Camera): written from the project's callers. Nothing is rendered;
// the point conversions do the real math from the camera's transform and projection settings.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has SolidColor (2) and Nothing (4), which are missing here.
    /// </summary>
    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        float m_aspect = -1f;
        bool m_customProjection;
        Matrix4x4 m_projection;

        // Cameras are found among the live objects: enabled ones on active game objects.
        static List<Camera> EnabledCameras()
        {
            var list = new List<Camera>();
            foreach (Camera c in Object.FindObjectsOfType<Camera>())
            {
                if (c != null && c.enabled && c.gameObject.activeInHierarchy)
                    list.Add(c);
            }
            return list;
        }

        public static Camera main
        {
            get
            {
                List<Camera> cams = EnabledCameras();
                foreach (Camera c in cams)
                {
                    if (c.CompareTag("MainCamera"))
                        return c;
                }
                // This falls back to the first enabled camera of any tag. Unity returns null when
                // no enabled camera is tagged MainCamera.
                return cams.Count > 0 ? cams[0] : null;
            }
        }

        public float aspect
        {
            get
            {
                if (m_aspect > 0f)
                    return m_aspect;
                return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            }
            set { m_aspect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        public Matrix4x4 projectionMatrix
        {
            get { return m_customProjection ? m_projection : BuildProjection(); }
            set
            {
                m_projection = value;
                m_customProjection = true;
            }
        }

        public void ResetProjectionMatrix()
        {
            m_customProjection = false;
        }

        /// <summary>
        /// Empty, because the conversions always use the transform. In Unity this drops a view
        /// matrix set through worldToCameraMatrix, which this stub lacks.
        /// </summary>
        public void ResetWorldToCameraMatrix()
        {
        }

        Matrix4x4 BuildProjection()
        {
            Matrix4x4 m = Matrix4x4.zero;
            float n = nearClipPlane, f = farClipPlane;
            if (orthographic)
            {
                m.m00 = 1f / (orthographicSize * aspect);
                m.m11 = 1f / orthographicSize;
                m.m22 = -2f / (f - n);
                m.m23 = -(f + n) / (f - n);
                m.m33 = 1f;
            }
            else
            {
                float t = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                m.m00 = t / aspect;
                m.m11 = t;
                m.m22 = -(f + n) / (f - n);
                m.m23 = -2f * f * n / (f - n);
                m.m32 = -1f;
            }
            return m;
        }

        public void Render()
        {
        }

        // Camera-local space here: x right, y up, z forward (distance in front of the camera).
        Vector3 ToLocal(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 ToWorld(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        float HalfHeightAt(float z)
        {
            return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
        }

        /// <summary>
        /// Conversions work from fieldOfView or orthographicSize and aspect, and ignore a matrix
        /// set through projectionMatrix. Unity's conversions use that matrix.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = ToLocal(position);
            float halfH = HalfHeightAt(local.z);
            float halfW = halfH * aspect;
            if (halfH == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / halfW * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z);
            float halfW = halfH * aspect;
            var local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return ToWorld(local);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float w = r.width != 0f ? r.width : 1f;
            float h = r.height != 0f ? r.height : 1f;
            return new Vector3((position.x - r.x) / w, (position.y - r.y) / h, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction;
            if (orthographic)
                direction = transform.rotation * Vector3.forward;
            else
                direction = (ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position).normalized;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
