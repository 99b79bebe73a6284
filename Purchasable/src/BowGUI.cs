/*
 * Shows one bow's image and whether its level requirement is met. When the player lacks the XP,
 * the image is grayed with the grayscale material and the level number and a localized requirement
 * line are shown; otherwise the material is cleared and those elements are hidden. Every element
 * is set on each call, so a reused item never keeps the previous bow's state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BowGUI : MonoBehaviour
{
	public Text LevelRequirement;
	public Text LevelRequirementText;
	public RuntimeImage Image;

	public GameObject LevelImageObject;

	public void Setup(BowInfo info)
	{
		Image.textureObj = info.Image;

		if (info.HasEnoughXP)
		{
			Image.material = null;

			LevelImageObject.gameObject.SetActive(false);
			LevelRequirement.gameObject.SetActive(false);
			LevelRequirementText.gameObject.SetActive(false);
		}
		else
		{
			Image.material = ScriptableObjectBase<Images>.Instance.GrayscaleMaterial;

			LevelImageObject.gameObject.SetActive(true);
			LevelRequirement.gameObject.SetActive(true);
			LevelRequirement.text = info.LevelRequirementString;
			LevelRequirementText.gameObject.SetActive(true);
			LevelRequirementText.text = LanguageManager.GetFormat("levelrequirement", info.LevelRequirementString);
		}
	}
}
