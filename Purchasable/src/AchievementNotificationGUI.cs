/*
 * Shows one achievement pop-up at a time and queues the rest. Show sets the pop-up up at once when
 * it is idle, or appends the achievement to a queue. A delayed MID_HIDE callback hides the pop-up
 * after Duration. A MID_CHECK callback follows just before the hide animation ends and shows the
 * next queued achievement in FIFO order, or marks the pop-up idle. Starting to load a level
 * cancels both callbacks and resets the idle flag.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo;
using System.Collections.Generic;
using RalroRo.Attributes;

[RalroRoSingletonAttribute(LoadFromPrefab = true, PrefabName = "GUI/AchievementNotificationGUI")]
public class AchievementNotificationGUI : RalroRoSingleton<AchievementNotificationGUI>, CallbackManagement.ICallbackReceiver
{
    public const int MID_HIDE = 0;
    public const int MID_CHECK = 1;

    /// <summary>
    /// Achievements that arrive while a pop-up is on screen wait here, oldest first.
    /// </summary>
    private List<Achievement> QueuedAchievements = new List<Achievement>();
    public AchievementElementGUI AchievementGUI;
    public HerpElement Herp;
    public float Duration;
    /// <summary>
    /// True from SetupGUI until Check finds the queue empty, or until a level load resets it.
    /// </summary>
    private bool isActive;

    protected Canvas mainCanvas;

    /// <summary>
    /// Fetched the first time it is needed and cached from then on.
    /// </summary>
    protected Canvas MainCanvas
    {
        get
        {
            if (this.mainCanvas == null)
            {
                this.mainCanvas = OverlayCanvas.Get(1000);
            }
            return this.mainCanvas;
        }
    }

    public static void Show(Achievement achievement)
    {
        RalroRoSingleton<AchievementNotificationGUI>.Instance.INTERNAL_Show(achievement);
    }

    public CallbackManagement.JobCancellationToken HideToken;
    public CallbackManagement.JobCancellationToken CheckToken;

    void INTERNAL_Show(Achievement achievement)
    {
        if (isActive)
        {
            QueuedAchievements.Add(achievement);
            return;
        }
        SetupGUI(achievement);
    }

    /// <summary>
    /// Runs the fireworks and moves the pop-up under the overlay canvas. It then fills the widgets
    /// and schedules the hide before showing the pop-up. The icon material is cleared so the icon
    /// is never grayscale here.
    /// </summary>
    void SetupGUI(Achievement achievement)
    {
        GUIFireWork.PopRandom(2);
        this.cachedTransform.SetParent(MainCanvas.transform, false);
        AchievementGUI.AchievementImage.textureObj = achievement.IconBundleObject;
        AchievementGUI.AchievementImage.material = null;
        AchievementGUI.AchievementNameText.text = achievement.Name.Value;
        AchievementGUI.AchievementDescriptionText.text = string.Format(achievement.Description.Value, achievement.Value);
        AchievementGUI.AchievementRewardText.text = achievement.Reward.ToStringFast();
        HideToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_HIDE, Duration);
        Herp.show();
        isActive = true;
    }

    /// <summary>
    /// Only hides the panel. The scheduled callbacks, the queue and isActive stay as they are.
    /// </summary>
    public static void ForceHide()
    {
        RalroRoSingleton<AchievementNotificationGUI>.Instance.Herp.hide();
    }

    [CallbackManagement.CBMethod]
    void Hide()
    {
        Herp.hide();
        // MID_CHECK fires 0.1 seconds before the hide animation's Duration ends. If the animation
        // is 0.5 seconds, the next pop-up is set up after 0.4 seconds.
        CheckToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_CHECK, Herp.Duration - 0.1f);
    }

    [CallbackManagement.CBMethod]
    void Check()
    {
        if (QueuedAchievements.Count == 0)
        {
            isActive = false;
            return;
        }
        var achievement = QueuedAchievements[0];
        QueuedAchievements.RemoveAt(0);
        SetupGUI(achievement);
    }

    void OnEnable()
    {
        // Removing before adding keeps the handler subscribed once, however many times the object
        // is enabled.
        GameManager.OnLevelLoadStarted -= OnLevelWillLoad;
        GameManager.OnLevelLoadStarted += OnLevelWillLoad;
    }

    /// <summary>
    /// The queue is not cleared here. The next Show displays at once, and the old queued items are
    /// shown after it ends.
    /// </summary>
    void OnLevelWillLoad()
    {
        // On level load both callbacks are cancelled and the pop-up is hidden, so the next Show displays directly.
        FreeTokens();
        this.Herp.hide();
        isActive = false;
    }

    public void OnDisable()
    {
        FreeTokens();
        GameManager.OnLevelLoadStarted -= OnLevelWillLoad;
    }

    #region ICallbackReceiver implementation

    /// <summary>
    /// Every id other than MID_HIDE goes to Check.
    /// </summary>
    public void OnCallback(int methodID, float time)
    {
        switch (methodID)
        {
            case MID_HIDE:
                this.Hide();
                break;
            default:
                this.Check();
                break;
        }
    }

    public void FreeTokens()
    {
        HideToken.Cancel();
        CheckToken.Cancel();
    }

    #endregion
}
