/*
 * Turns a wave description into a spawn schedule in GameControl.SpawnInfos. Generate first applies
 * the play balancer's cut to the on-screen cap, then expands EnemiesDistribution into a shuffled
 * list of enemy indices, optionally pinning FirstEnemy to the front. It then walks a simulated
 * clock, spawning the next enemy only while fewer than the cap are still on screen.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class LevelGeneratorPattern
{
	public string Name;
	public string GUID;
	public int SimultaniousEnemiesOnScreen;
	/// <summary>
	/// Kept so the next Generate can restore the cap before cutting again; not serialized.
	/// </summary>
	[NonSerialized] private int balancerCut;
	public float MinDelay;
	public float MaxDelay;
	public int[] PathDistribution = { 0, 0, 100, 0, 0 };
	public List<int> EnemiesDistribution = new List<int>();
	public int FirstEnemy = -1;
	public int LastEnemy = -1;
	
	public LevelGeneratorPattern()
	{
		MinDelay = 3;
		MaxDelay = 6;
	}
	
	public void Generate(bool applyBalancer = true )
	{
		// The last call's cut is undone first, so a repeated Generate (each endless wave) cuts once.
		SimultaniousEnemiesOnScreen += balancerCut;
		// Example: a cap of 4 and a modifier of 5 give a cut of 3, leaving 1.
		balancerCut = applyBalancer ? Mathf.Min(PlayBalancer.SimultaniousEnemyModifier, SimultaniousEnemiesOnScreen - 1) : 0; // At least there must be 1 item in the map.
		SimultaniousEnemiesOnScreen -= balancerCut;

		GameControl.SpawnInfos.Clear();
		float AccumulativeDelay = 0;
		int itemCount = 0;
		
		int lockFirstEnemy = FirstEnemy > -1 ? 1 : 0;
		// EnemiesDistribution[i] is how many enemies of type i the wave holds, and one extra slot
		// is reserved at index 0 when FirstEnemy is set. Example: {2, 1} with FirstEnemy 1 gives
		// four slots, filled as {_, 0, 0, 1} before shuffling.
		int[] enemies = new int[EnemiesDistribution.Sum() + lockFirstEnemy];
		
		// Randomize the  enemy distribution.
		var startPlace = lockFirstEnemy;
		for(int i = 0, len = EnemiesDistribution.Count; i < len; i++)
		{
			for(int j = 0, end = EnemiesDistribution[i]; j < end; j++)
			{
				enemies[startPlace] = i;
				startPlace++;
			}
		}
		enemies = enemies.Randomize(0, lockFirstEnemy);
		if(FirstEnemy > -1)
		{
			enemies[0] = FirstEnemy;
		}
		float[] timeSpentOnScreen = new float[enemies.Length];
		
		while(itemCount < enemies.Length)
		{
			// Calculate how many is already on screen.
			int itemsCountOnScreen = 0;
			// An enemy counts as on screen while its leave time is still later than the clock.
			for(int i = 0; i < itemCount; i++)
			{
				if(timeSpentOnScreen[i] > AccumulativeDelay)
					itemsCountOnScreen++;
			}
			if(itemsCountOnScreen < SimultaniousEnemiesOnScreen)
			{
				int enemy = enemies[itemCount];
				EnemyData data = Loader<EnemyDatabase>.Instance.Enemies[enemy];
				// The enemy's OverridePath wins; otherwise a path index is drawn from the
				// PathDistribution weights.
				int path = data.OverridePath > -1 ? data.OverridePath : ArrayExtension.RandomIndexByWeight(PathDistribution);
				// Check whether the enemy thrower alone is enough time..(for javelin throw)
				if(data.Throwing)
				{
					AccumulativeDelay += UnityEngine.Random.Range(PlayBalancer.AdditionalDelayWhenThrowing, PlayBalancer.AdditionalDelayWhenThrowing);
				}
				
				GameControl.SpawnInfos.Add(new SpawnInfo
				{
					EnemyID = enemy,
					PathID = path,
					Delay = AccumulativeDelay
				});
				timeSpentOnScreen[itemCount] = AccumulativeDelay + Loader<EnemyDatabase>.Instance.Enemies[enemy].GetTimeSpentOnScreen;
				itemCount++;
				if(data.Throwing)
				{
					AccumulativeDelay += UnityEngine.Random.Range(PlayBalancer.AdditionalDelayWhenThrowing, PlayBalancer.AdditionalDelayWhenThrowing);
				}
			}
			// The clock advances on every pass, spawn or not, so with a full screen the loop keeps
			// waiting until an earlier enemy's leave time has passed.
			AccumulativeDelay += UnityEngine.Random.Range(MinDelay + PlayBalancer.AdditionalDelay, MaxDelay + PlayBalancer.AdditionalDelay);
		}
	}
}
