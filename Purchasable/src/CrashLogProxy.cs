/*
 * Runs once after the first scene loads and reads the Allowed flag of the loaded crash-log
 * settings.
 */
using UnityEngine;
using CrashLog;

public static class CrashLogProxy
{
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	public static void InitializePlugin()
	{
		if (Loader<CrashLogProxySettings>.Instance.Allowed)
		{
			
		}
	}
}
