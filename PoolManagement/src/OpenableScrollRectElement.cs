/*
 * A scroll-list row that expands and collapses. SetUp stores the backing ScrollRectItem and opens
 * the row when its height exceeds 150, closing it otherwise; Refresh reapplies this. Opening shows
 * the highlight and bottom container and adds a RectMask2D. Closing hides them, destroys the mask
 * and resets the button rotation. Presses go to the manager found in a parent, which animates the
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenableScrollRectElement : ScrollRectElement
{
    private OpenableScrollRectElementManager m_manager;
    /// <summary>
    /// Uses Unity's null test, so a destroyed manager is looked up again in the parents.
    /// </summary>
    private OpenableScrollRectElementManager manager
    {
        get
        {
            if (!m_manager)
            {
                m_manager = GetComponentInParent<OpenableScrollRectElementManager>();
            }
            return m_manager;
        }
    }

    public CanvasRenderer Highlight;
    internal bool isOpen = false;
    public ActionManagment.JobCancellationToken token;

    RectMask2D Mask;

    private ScrollRectItem cachedScrollRectItem;
    public RectTransform OpenButton;
    public GameObject GameObjectBottomContainer;

    public virtual void SetUp(ScrollRectItem sItem)
    {
        cachedScrollRectItem = sItem;

        // 150 is the midpoint of the manager's 100 to 200 height tween, so a row past halfway
        // counts as open.
        if (cachedScrollRectItem.height > 150)
            SetOpened();
        else
            SetClosed();
    }
    public override void Refresh()
    {
        base.Refresh();
        if (cachedScrollRectItem != null)
            SetUp(cachedScrollRectItem);
    }
    public virtual void SetOpened()
    {
        isOpen = true;
        Highlight.gameObject.SetActive(true);
        if (Mask == null)
            Mask = this.gameObject.AddComponent<RectMask2D>();
        GameObjectBottomContainer.gameObject.SetActive(true);
        OnOpenChanged(1);
    }
    public virtual void SetClosed()
    {
        isOpen = false;
        GameObjectBottomContainer.gameObject.SetActive(false);
        OnOpenChanged(0);
        Highlight.SetAlpha(0);
        Highlight.gameObject.SetActive(false);
        if (Mask != null)
            Destroy(Mask);
        OpenButton.transform.localEulerAngles = Vector3.zero;
    }
    /// <summary>
    /// Button rotation at full open, -90 degrees about z.
    /// </summary>
    static Vector3 openButtonState = new Vector3(0, 0, -90);

    public virtual void OnOpenButton()
    {
	    manager.Open (cachedScrollRectItem);
    }
    /// <summary>
    /// p runs from 0 to 1. For example, 0.5 gives highlight alpha 0.5 and a -45 degree button
    /// angle.
    /// </summary>
    public void OnOpenChanged(float p)
    {
        Highlight.SetAlpha(p);
        OpenButton.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, openButtonState, p);
    }

}
