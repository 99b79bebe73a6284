// Stand-in for the Unity engine (UnityEngine.Renderer and its subclasses): written from the project's callers.
// Plain data holders; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        Material[] m_shared = new Material[0];

        public bool isVisible
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material sharedMaterial
        {
            get { return m_shared.Length > 0 ? m_shared[0] : null; }
            set
            {
                // A new array each time, so a clone of this renderer never writes into ours.
                var array = m_shared.Length == 0 ? new Material[1] : (Material[])m_shared.Clone();
                array[0] = value;
                m_shared = array;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_shared.Clone(); }
            set { m_shared = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // As in the engine, reading material(s) gives this renderer its own copies of the shared materials
        // (once: a material this renderer already owns is not copied again).
        public Material material
        {
            get
            {
                MakeInstances();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                if (value != null)
                    value.m_instanceOwner = this;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in m_shared)
                    if (m != null)
                        m.m_instanceOwner = this;
            }
        }

        void MakeInstances()
        {
            var array = (Material[])m_shared.Clone();
            bool changed = false;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] != null && !ReferenceEquals(array[i].m_instanceOwner, this))
                {
                    array[i] = new Material(array[i]);
                    array[i].name = m_shared[i].name + " (Instance)";
                    array[i].m_instanceOwner = this;
                    changed = true;
                }
            }
            if (changed)
                m_shared = array;
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                    return base.bounds;
                Bounds local = filter.sharedMesh.bounds;
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public Bounds localBounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> m_positionList = new List<Vector3>();
        LineRenderer m_owner;   // the renderer the list belongs to (a shallow clone gets its own copy)

        List<Vector3> m_positions
        {
            get
            {
                if (!ReferenceEquals(m_owner, this))
                {
                    m_positionList = new List<Vector3>(m_positionList);
                    m_owner = this;
                }
                return m_positionList;
            }
        }

        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool useWorldSpace = true;
        public bool loop;

        public int positionCount
        {
            get { return m_positions.Count; }
            set
            {
                while (m_positions.Count < value)
                    m_positions.Add(Vector3.zero);
                if (m_positions.Count > value)
                    m_positions.RemoveRange(value, m_positions.Count - value);
            }
        }

        public int numPositions
        {
            get { return positionCount; }
            set { positionCount = value; }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            positionCount = positions.Length;
            for (int i = 0; i < positions.Length; i++)
                m_positions[i] = positions[i];
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Mathf.Min(positions.Length, m_positions.Count);
            for (int i = 0; i < n; i++)
                positions[i] = m_positions[i];
            return n;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool emitting = true;
        public bool autodestruct;
        public float minVertexDistance = 0.1f;

        public int positionCount
        {
            get { return 0; }
        }

        public void Clear()
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}
