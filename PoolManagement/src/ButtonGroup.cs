/*
 * Keeps one of a GameObject's child buttons selected in the EventSystem and links those buttons
 * into a left/right navigation ring that wraps at both ends. The button list is built on first
 * access, and that step also creates the looping index that tracks the current selection. OnEnable
 * selects the default button only when EnableTouchDevice is set, and otherwise disables the
 * component so Update stops running. Update reselects the tracked button whenever nothing is
 * selected. Refresh waits in a coroutine while the EventSystem is mid-selection, and the static
 * lastInstance lets SetActiveLast refresh whichever group last handled Select.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonGroup : MonoBehaviour
{
    /// <summary>
    /// Built once from all child buttons, inactive ones included. Example with buttons A, B, C: A
    /// goes left to C and right to B, and C goes right back to A. A single button keeps its own
    /// navigation.
    /// </summary>
    private List<Button> container
    {
        get
        {
            if (m_container == null)
            {
                m_container = transform.GetComponentsInChildren<Button>(true).ToList();
                if (m_container.Count > 1)
                {
                    // Navigation is a struct, so each copy is edited and then assigned back to the
                    // button for the change to take effect.
                    Navigation navigation = m_container[0].navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    navigation.selectOnLeft = m_container.LastOrDefault();
                    navigation.selectOnRight = m_container[1];
                    m_container[0].navigation = navigation;
                    for (int i = 1; i < m_container.Count; i++)
                    {
                        navigation = m_container[i].navigation;
                        navigation.mode = Navigation.Mode.Explicit;
                        navigation.selectOnLeft = m_container[i - 1];
                        if (m_container.Count - 1 == i)
                        {
                            navigation.selectOnRight = m_container[0];
                        }
                        else
                        {
                            navigation.selectOnRight = m_container[i + 1];
                        }
                        m_container[i].navigation = navigation;
                    }
                }
                // The index range is the button count, so stepping past the last button wraps
                // around.
                currentSelection = new LoopingIndex(m_container.Count);
            }
            return m_container;
        }
    }

    public void OnEnable()
    {
        // Coroutines do not survive deactivation, so any deferred refresh handle is stale here.
        selectionCoroutine = null;
        if (EnableTouchDevice)
        {
            // Reading the list here forces the lazy build, so currentSelection exists before Set
            // is called on it.
            List<Button> cont = container;

            currentSelection.Set(DefaultSelection);

            EventSystem.current.SetSelectedGameObject(container[currentSelection].gameObject);
            Select(container[currentSelection].gameObject);
        }
        // Disabling in non-touch mode stops Update from forcing a selection.
        enabled = EnableTouchDevice;
    }

    public void Refresh()
    {
        // A selection change is already in progress, so the reselect waits in a coroutine instead
        // of changing selection now.
        if(EventSystem.current.alreadySelecting)
        {
            selectionCoroutine = RefreshCoroutine();
            StartCoroutine(selectionCoroutine);
            return;
        }
        EventSystem.current.SetSelectedGameObject(container[currentSelection].gameObject);
        container[currentSelection].Select();
    }

    public static ButtonGroup lastInstance;

    public static void SetActiveLast()
    {
        if(lastInstance)
        {
            lastInstance.Refresh();
        }
    }

    IEnumerator RefreshCoroutine()
    {
        while(EventSystem.current.alreadySelecting)
        {
            yield return null;
        }
        EventSystem.current.SetSelectedGameObject(container[currentSelection].gameObject);
        container[currentSelection].Select();
        selectionCoroutine = null;
    }

    public void Update()
    {
        // The null coroutine check stops a second deferred refresh from starting every frame while
        // one is pending.
        if(EventSystem.current.alreadySelecting == false && EventSystem.current.currentSelectedGameObject == null && selectionCoroutine == null)
        {
            Refresh();
        }
    }

    public void Select(GameObject gObject)
    {
        Button btn = gObject.GetComponent<Button>();
        // A button outside this group leaves the index unchanged, but the group still becomes
        // lastInstance.
        if (btn && container.Contains(btn))
        {
            currentSelection.Set(container.IndexOf(btn));
        }
        lastInstance = this;
    }

    private List<Button> m_container;
    public int DefaultSelection = 0;

    public bool EnableTouchDevice = false;

    private LoopingIndex currentSelection;

    /// <summary>
    /// Non-null only while a deferred RefreshCoroutine is pending.
    /// </summary>
    IEnumerator selectionCoroutine = null;
}
