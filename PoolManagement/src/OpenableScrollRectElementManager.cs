/*
 * Keeps at most one ScrollRectItem open in an OptimizedVerticalScrollRect. Open toggles: a
 * different item closes the current one and opens the new one, while the same item is closed. Each
 * case plays a sound. Both directions run ActionTween over height Lerp(100, 200, p), with 0.15 for
 * opening and -0.15 for closing, and ask the scroll rect to recalculate after each step.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenableScrollRectElementManager : MonoBehaviour
{
    /// <summary>
    /// Stopped on disable and before every open.
    /// </summary>
    ActionTweenRunner runner = new ActionTweenRunner(){continuous = true};
    public OptimizedVerticalScrollRect SRect;

    public void OnDisable()
    {
        runner.Stop();
    }   

    ScrollRectItem OpenedElement;
    public void Open(ScrollRectItem item)
    {
        if (OpenedElement != item)
        {
            if(OpenedElement!=null)
                CloseItem(OpenedElement);
                
            OpenedElement = item;
            OpenItem(item);
            AudioManager.PlaySound("SFX/UI/Buttons/Open");
        }
        else
        {
            CloseItem(OpenedElement);
            OpenedElement = null; 
            AudioManager.PlaySound("SFX/UI/Buttons/Close");
        }
    }

    public void OpenItem(ScrollRectItem item)
    {
        runner.Stop();

        // Only rows with a bound uiItem get visual updates; the item's height changes either way.
        if(item.uiItem != null)
            (item.uiItem as OpenableScrollRectElement).SetOpened();

		ActionTween.Start (this, delegate(float p) 
        {
            item.height = Mathf.Lerp(100,200,p);
            if(item.uiItem != null)
                (item.uiItem as OpenableScrollRectElement).OnOpenChanged(p);
            SRect.SetVisible(item,false);
            SRect.CalculateNeeds(false);

		}, 0.15f, null, true);
    }

    public void CloseItem(ScrollRectItem item)
    {
        ActionTween.Start (this, delegate(float p) 
        {
            item.height = Mathf.Lerp(100,200,p);
            if(item.uiItem != null)
                (item.uiItem as OpenableScrollRectElement).OnOpenChanged(p);
            SRect.CalculateNeeds(false);
        }, -0.15f, () => {
            if(item.uiItem != null)
                (item.uiItem as OpenableScrollRectElement).SetClosed();
            SRect.CalculateNeeds(false);
        }, true);
    }
}
