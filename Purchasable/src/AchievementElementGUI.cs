/*
 * Fills one scrolling achievement row from an Achievement. EditorSetup binds the child widgets by
 * name, and Setup switches the row between its completed and in-progress looks.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo;
using RalroRo.Attributes;

/// <summary>
/// Rows are reused by the scroll rect's pool, so Setup must set every visual it changes each time
/// it runs.
/// </summary>
public class AchievementElementGUI : ScrollRectElement, IEditorSetup
{
    public Text AchievementNameText;
    public Text AchievementDescriptionText;
    public RuntimeImage AchievementImage;
    public Text AchievementValueText;
    public Text AchievementRewardText;
    public GameObject AchievementRewardSprite;
    public GameObject AchievementTickSprite;
    public GameObject AchievementOutline;

	/// <summary>
	/// Looks up children by exact GameObject name. Passing true also includes inactive children, so
	/// hidden parts are found as well.
	/// </summary>
	public void EditorSetup()
	{
		this.AchievementNameText = this.GetComponentsInChildren<Text>(true).Find(p => p.name == "AchievementNameText");
		this.AchievementDescriptionText = this.GetComponentsInChildren<Text>(true).Find(p => p.name == "AchievementDescriptionText");
		this.AchievementImage = this.GetComponentsInChildren<RuntimeImage>(true).Find(p => p.name == "AchievementImage");
		this.AchievementValueText = this.GetComponentsInChildren<Text>(true).Find(p => p.name == "AchievementValueText");
		this.AchievementRewardText = this.GetComponentsInChildren<Text>(true).Find(p => p.name == "AchievementRewardText");
		this.AchievementRewardSprite = this.GetComponentsInChildren<Transform>(true).Find(p => p.name == "AchievementRewardSprite").gameObject;
		this.AchievementTickSprite = this.GetComponentsInChildren<Transform>(true).Find(p => p.name == "AchievementTickSprite").gameObject;
		this.AchievementOutline = this.GetComponentsInChildren<Transform>(true).Find(p => p.name == "AchievementOutline").gameObject;
	}

	/// <summary>
	/// Shows or hides a part by scaling it to one or zero. The GameObject stays active.
	/// </summary>
	public static Vector3 GetScale(bool isOn)
	{
		return isOn ? Vector3.one : Vector3.zero;
	}

    /// <summary>
    /// A completed row shows the tick and the outline and a full-colour icon. An unfinished row
    /// shows progress and reward and a grayscale icon.
    /// </summary>
    public void Setup(Achievement item)
    {
        var isCompleted = item.Completed;

        this.AchievementTickSprite.transform.localScale = GetScale(isCompleted);

        this.AchievementRewardText.transform.localScale = GetScale(!isCompleted);
        this.AchievementValueText.transform.localScale = GetScale(!isCompleted);
        this.AchievementRewardSprite.transform.localScale = GetScale(!isCompleted);

        this.AchievementOutline.transform.localScale = GetScale(isCompleted);

		this.AchievementImage.textureObj = item.IconBundleObject;
        this.AchievementImage.material = isCompleted ? null : ScriptableObjectBase<Images>.Instance.GrayscaleMaterial;

        this.AchievementNameText.text = item.Name.Value;
        // The description text is a format string, and its {0} is replaced by the achievement's
        // target Value.
        this.AchievementDescriptionText.text = string.Format(item.Description.Value, item.Value);
        // A completed row keeps its old value and reward text, but those parts are scaled to zero,
        // so the text never shows. For example, CompletedCount 3 and Value 10 show "3/10".
        if (!isCompleted)
        {
            this.AchievementValueText.text = item.CompletedCount + "/" + item.Value;
            this.AchievementRewardText.text = item.Reward.ToStringFast();
        }
    }
}
