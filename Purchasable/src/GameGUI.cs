/*
 * In-game HUD panel on canvas layer 3. Its hide only runs the stored hide action, so the HUD stays
 * on screen. HideGroup stops both IngameGUI abilities before the base group fade. Kill-cam mode
 * swaps IngameGUI for KillCamGUI and stops or restarts the abilities to match.
 */
using RalroRo.Attributes;

[RalroRoSingleton(LoadFromPrefab=true, PrefabName = "GUI/Game/GameGUI")]
public class GameGUI : FadeableGUI<GameGUI>
{
	public UnityEngine.GameObject KillCamGUI;

	protected override int Layer
	{
		get
		{
			return 3;
		}
	}
	protected override bool hide()
	{
		if(hideAction != null)
		{
			hideAction ();
		}

		return true;
	}

	public override void HideGroup()
	{
		RalroRoSingleton<IngameGUI>.Instance.TarAbility.ForceStop();
		RalroRoSingleton<IngameGUI>.Instance.SpecialAbility.ForceStop();

		base.HideGroup();
	}

	public void SetKillCamGUIEnabled(bool enabled)
	{
		RalroRoSingleton<IngameGUI>.Instance.SetActive(!enabled);
		KillCamGUI.SetActive(enabled);

		if(!enabled)
		{
			RalroRoSingleton<IngameGUI>.Instance.TarAbility.ForceStart();
			RalroRoSingleton<IngameGUI>.Instance.SpecialAbility.ForceStart();
		}
		else
		{
			RalroRoSingleton<IngameGUI>.Instance.TarAbility.ForceStop();
			RalroRoSingleton<IngameGUI>.Instance.SpecialAbility.ForceStop();
		}
	}

	public void ForceStopKillCam()
	{
		SetKillCamGUIEnabled(false);
		GameControl.ForceStopKillCam();
	}

	internal void ForceShow()
	{
		// Acts only while a group fade job is running: the job is cancelled and alpha is set
		// straight to 1.
		if(GroupFadeToken.IsRunning)
		{
			GroupFadeToken.Cancel();
			this.GroupFade(1);
		}
		
	}
}
