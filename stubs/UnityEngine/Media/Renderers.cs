// Stand-in for the Unity engine (UnityEngine.Renderer and its subclasses): written from the project's callers.
// Plain data holders; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        Material[] m_shared = new Material[0];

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
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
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
        public Color startColor = Color.white;
        public Color endColor = Color.white;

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

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_positions[index] = position;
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
    }
}

namespace UnityEngine.Rendering
{
}
