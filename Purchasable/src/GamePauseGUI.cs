/*
 * In-game pause button panel on canvas layer 8; its hide only runs the stored hide action. The
 * button toggles the game between paused and resumed, shows or hides PauseGUI, and its image
 * follows the resulting state.
 */
using RalroRo.Attributes;
using UnityEngine.UI;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab=true, PrefabName = "GUI/Game/GamePauseGUI")]
public class GamePauseGUI : FadeableGUI<GamePauseGUI>
{

    public RuntimeImageSwitcher Pause;
    public GUIInverter Inverter;

	protected override int Layer
	{
		get
		{
			return 8;
		}
	}
	protected override bool hide()
	{
		if(hideAction != null)
		{
			hideAction();
		}

		return true;
	}

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();

        // Applies the saved camera-inversion setting once on awake; later changes come through
        // OnInvertCameraChange.
        OnInvertCameraChange(TinyData.Instance.InvertCamera);
    }


    public void OnInvertCameraChange(bool value)
    {
        Inverter.Invert(value);
    }
    public void OnPauseButtonPressed()
    {
        // Presses are ignored while PauseGUI is mid-transition, so the toggle cannot switch the
        // game state during its fade.
        if(RalroRoSingleton<PauseGUI>.Instance.IsTransitioning)
        {
            return;
        }
        if (GameManager.IsPaused)
        {
            GameManager.Resume();
            PauseGUI.Hide();
        }
        else
        {
            GameManager.Pause();
            PauseGUI.Show();
        }
        
        // IsPaused is read after the toggle, so the button image matches the new state.
        Pause.IsOn = GameManager.IsPaused;
    }
}
