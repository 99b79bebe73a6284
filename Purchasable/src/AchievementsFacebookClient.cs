/*
 * A client whose Report writes only the achievement ID and percentage to the Unity log. Nothing is
 * sent anywhere.
 */
using UnityEngine;
using RalroRo;

public class AchievementsFacebookClient : AchievementsFactory 
{
	private static string AchivementsURL = "https://graph.facebook.com/v2.2/{0}/achievements?access_token={1}&format=json&method=get&pretty=1&suppress_http_code=1";
	
	public void Report(Achievement achievement, float percentage)
	{
		Debug.Log ("Achievement post: " + achievement.ID + " Percentage: " + percentage);
	}
}
