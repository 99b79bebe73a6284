/*
 * Implements the achievements client with members that do nothing, so every report is dropped.
 */
using RalroRo;

public class AchievementsDummyClient : AchievementsFactory 
{
	public void Report(Achievement achievement, float percentage)
	{
	}

	public void Rescape()
	{
		
	}
	
	public void GenerateFilesGUI()
	{
	}
}
