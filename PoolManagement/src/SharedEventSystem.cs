using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The one EventSystem the canvases share, kept across scene loads. SetActive(false) switches UI
/// input off, SetActive(true) on again.
/// </summary>
[RalroRoSingleton(DontDestroyOnLoad = true)]
public class SharedEventSystem : RalroRoSingleton<SharedEventSystem>
{
    EventSystem m_EventSystem;

    public EventSystem current
    {
        get
        {
            if (m_EventSystem == null)
            {
                m_EventSystem = GetComponent<EventSystem>();
                if (m_EventSystem == null)
                {
                    m_EventSystem = gameObject.AddComponent<EventSystem>();
                }
            }
            return m_EventSystem;
        }
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        // Makes sure the EventSystem exists as soon as the singleton does.
        var eventSystem = current;
    }
}
