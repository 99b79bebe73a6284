/*
 * Sends finished achievements to the platform service through GameCenterProxy. It does this only
 * when the player is authenticated.
 */
using UnityEngine;
using RalroRo;
using System;

public class AchievementsAndroidClient : AchievementsFactory
{	
	private const bool LogEnabled = true;
	
	private static void Log(string msg)
	{
        Debug.Log (msg);
	}

	/// <summary>
	/// A percentage below 1 is only logged. At 1 or more, full progress of 100 is reported under
	/// the achievement's GoogleID, and the result is logged in the callback.
	/// </summary>
	public void Report(Achievement achievement, float percentage)
	{
        if (GameCenterProxy.IsAuthenticated)
        {
            Log(achievement.ID + ": " + percentage);
            if (percentage >= 1)
            {
                Log(achievement.Name.Value + " earned. Starting report!");

                GameCenterProxy.ReportProgress(achievement.PlatformID.GoogleID, 100, result =>
                {
                    Log(achievement.Name.Value + " status: " + (result ? "Reported achievement" : "Failed to report achievement"));
                });
            }
        }
	}
}
