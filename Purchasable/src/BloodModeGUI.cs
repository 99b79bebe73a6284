/*
 * Fading menu dialog on layer 20 whose Yes and No buttons both only hide it.
 */
using RalroRo.Attributes;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/Menu/BloodModeGUI")]
public class BloodModeGUI : FadeableGUI<BloodModeGUI>
{
	protected override int Layer
	{
		get
		{
			return 20;
		}
	}

	public void OnYesButton()
	{
		Hide();
	}

	public void OnNoButton()
	{
		Hide();
	}
}
