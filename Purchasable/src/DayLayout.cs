/*
 * A layout group whose OnClose closes the story screen through MainMenuControl.
 */
using UnityEngine;
using RalroRo;

public class DayLayout : MultiHorizontalLayoutGroup
{
    public void OnClose()
    {
        RalroRoSingleton<MainMenuControl>.Instance.CloseStory();
    }
}
