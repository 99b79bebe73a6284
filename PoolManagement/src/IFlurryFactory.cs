/*
 * Contract to log a named event, show, check availability and check for a reward.
 */
using UnityEngine;

public interface IFlurryFactory 
{
	void Log(string eventName);
	void Show();
	bool IsAvailable();
	bool CheckReward();
}
