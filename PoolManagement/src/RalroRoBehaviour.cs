using UnityEngine;

/// <summary>
/// Base of the project's behaviours. It caches its own transform and game object on first use and
/// hands the engine's Awake to the overridable RalroRoAwake.
/// </summary>
public class RalroRoBehaviour : MonoBehaviour, IEditorSetup
{
    private Transform m_CachedTransform;
    private GameObject m_CachedGameObject;
    private RectTransform m_CachedRectTransform;
    private Animation m_CachedAnimation;

    /// <summary>
    /// The reference is kept once read, so after the object is destroyed it compares equal to
    /// null (as callers test with a safe despawn) instead of being looked up again.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if ((object)m_CachedTransform == null)
            {
                m_CachedTransform = transform;
            }
            return m_CachedTransform;
        }
    }

    public GameObject cachedGameObject
    {
        get
        {
            if ((object)m_CachedGameObject == null)
            {
                m_CachedGameObject = gameObject;
            }
            return m_CachedGameObject;
        }
    }

    /// <summary>
    /// Null when the object has a plain Transform.
    /// </summary>
    public RectTransform cachedRectTransform
    {
        get
        {
            if ((object)m_CachedRectTransform == null)
            {
                m_CachedRectTransform = cachedTransform as RectTransform;
            }
            return m_CachedRectTransform;
        }
    }

    /// <summary>
    /// The Animation on this object, or null when it has none.
    /// </summary>
    public Animation cachedAnimation
    {
        get
        {
            if ((object)m_CachedAnimation == null)
            {
                m_CachedAnimation = GetComponent<Animation>();
            }
            return m_CachedAnimation;
        }
    }

    protected void Awake()
    {
        RalroRoAwake();
    }

    public virtual void RalroRoAwake()
    {
    }

    /// <summary>
    /// Editor tooling calls this to fill in references; subclasses extend it.
    /// </summary>
    public virtual void EditorSetup()
    {
    }
}
