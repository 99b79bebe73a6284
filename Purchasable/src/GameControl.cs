/*
 * Runs one play session, either a scripted level or endless mode. A spawning coroutine walks
 * SpawnInfos in order and holds each entry back until its delay has passed and every check in
 * SpawnState allows it, then places a pooled enemy on its path. Enemies report back through
 * AddEnemy, RemoveEnemy, AddTowerEnemy and the EnemiesFinished setter, and these decide Win or
 * Defeat. Path turns, delayed time changes, arrow refills and end screens are scheduled through
 * CallbackManager with integer method IDs, which come back through OnCallback. Statistics, arrow
 * slots, the spawn list and the current level are static, so they outlive the instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CallbackManagement;
using RalroRo.Helpers;
using PoolManagement;
using UnityEngine;

public class GameControl : BaseSingleton<GameControl>, ICallbackReceiver
{
	#region Private classes
	/// <summary>
	/// Checks whether the candidate spawn entry may appear now, given the enemies already on the
	/// field. Each check returns true when the spawn must wait.
	/// </summary>
	private sealed class SpawnState
	{
		#region Public properties and variables.

		/// <summary>
		/// True when the pattern gives DownLeft or DownRight a nonzero weight, so a blocked
		/// upper-path entry can be moved down instead of waiting.
		/// </summary>
		public bool   LowerPathsOpened;
		/// <summary>
		/// Bit mask of the lower paths with nonzero weight; CheckPathRestriction picks a random set
		/// bit from it.
		/// </summary>
		public int    ValidPaths;
		public int    EnemyID;
		/// <summary>
		/// Starts as the entry's PathID, but CheckPathRestriction may overwrite it, and Spawning
		/// spawns on whatever value is here.
		/// </summary>
		public int    PathID;
		public EnemyData Info;
		/// <summary>
		/// On-screen cap copied from the pattern when Spawning starts.
		/// </summary>
		public int    SimultaniousEnemiesOnScreen;

		#endregion

		#region Public methods.

		/// <summary>
		/// True only when the candidate is Unique and at least one enemy already on the field has
		/// RestrictUniqueSpawn; an empty field gives false.
		/// </summary>
		public bool CheckUniqueRestriction(List<BaseEnemy> CurrentEnemies)
		{
			var	restriction = false;
			for (int i = 0; i < CurrentEnemies.Count; i++)
			{
				var enemy = Loader<EnemyDatabase>.Instance.Enemies[CurrentEnemies[i].EnemyId];
				restriction |= enemy.RestrictUniqueSpawn;
			}
			return restriction && Info.Unique;
		}

		/// <summary>
		/// ORs RestrictSpawn over every enemy on the field. Any enemy with RestrictPaths also
		/// matters while the candidate's PathID is below 3. If lower paths exist and the candidate
		/// has no OverridePath (-1), the candidate is moved to a random lower path. Otherwise the
		/// candidate is blocked.
		/// </summary>
		public bool CheckPathRestriction(List<BaseEnemy> CurrentEnemies)
		{
			var restriction = false;

			for (int i = 0; i < CurrentEnemies.Count; i++)
			{
				var enemy = Loader<EnemyDatabase>.Instance.Enemies[CurrentEnemies[i].EnemyId];
				restriction |= enemy.RestrictSpawn;
				if (enemy.RestrictPaths && PathID < 3)
				{
					if (LowerPathsOpened && Info.OverridePath == -1)
					{
						// This changes the shared state in place, so later loop iterations and the
						// spawn itself see the new path.
						PathID = ValidPaths.RandomBit();
					}
					else
					{
						restriction |= enemy.RestrictPaths;
					}
				}
            }
            return restriction;
		}

		/// <summary>
		/// Blocks once the field holds as many enemies as the cap, so a cap of 1 allows only one
		/// enemy at a time.
		/// </summary>
		public bool CheckSimultaniousEnemiesOnScreen(List<BaseEnemy> CurrentEnemies)
		{
			return CurrentEnemies.Count >= SimultaniousEnemiesOnScreen;
		}

		/// <summary>
		/// Counts enemies on the field with the candidate's EnemyID. A MaxNumberOnScreen of zero or
		/// less means no limit. It reads through the static shared instance, which is the object
		/// Spawning calls it on.
		/// </summary>
		public bool CheckForMaxNumberFromSameType(List<BaseEnemy> CurrentEnemies)
		{
			if (sharedSpawnState.Info.MaxNumberOnScreen > 0)
			{
				int count = 0;
				for (int i = 0, cnt = CurrentEnemies.Count; i < cnt; i++)
				{
					count += CurrentEnemies[i].EnemyId == sharedSpawnState.EnemyID ? 1 : 0;
				}

				return count >= sharedSpawnState.Info.MaxNumberOnScreen;
			}

			return false;
		}

		/// <summary>
		/// For each living enemy on another path that is slower than the candidate, simulates both
		/// moving forward. The candidate's time on screen is split into ten steps. Progress after t
		/// steps is t * step * speed * 0.01; the existing enemy starts from its TimeDelta and the
		/// candidate starts from 0. The spawn is flagged when the existing enemy is past 0.7 and
		/// the candidate would be within 0.2 of it, or would pass it.
		/// </summary>
		public bool CheckForHotSpotNearTower(List<BaseEnemy> CurrentEnemies)
		{
			bool hotSpot = false;

			for (int i = 0, cnt = CurrentEnemies.Count; i < cnt; i++)
			{
				if (   CurrentEnemies[i].IsAlive == false
					|| CurrentEnemies[i].PathIndex == sharedSpawnState.PathID)
				{
					continue;
				}

				float enemyPathSpeed = CurrentEnemies[i].MoveSpeed;
				float newPathSpeed = sharedSpawnState.Info.GetSpeed;

				// A candidate that is not faster can never close the gap, so this enemy cannot
				// cause a hotspot.
				if (newPathSpeed <= enemyPathSpeed)
				{
					continue;
				}

				float newEnemyTimeOnScreen = sharedSpawnState.Info.GetTimeSpentOnScreen;

				const float timeFragmentForNewEnemy = 10f;

				float timeForEachIter = newEnemyTimeOnScreen / timeFragmentForNewEnemy;

				float enemyTimeDelta = CurrentEnemies[i].TimeDelta;

				float prevDistance = enemyTimeDelta;
				float previousPosition = 0f;

				// Only steps 4 through 10 are tested. Example: step 2, enemy at 0.5 with speed 2,
				// candidate speed 6. At t=5 the enemy is at 0.7 and the candidate at 0.6, so
				// nothing is flagged because the enemy is not past 0.7. At t=6 the enemy is at
				// 0.74 and the candidate at 0.72, a gap of 0.02, so the spawn is flagged.
				for (int t = 4; t <= timeFragmentForNewEnemy; t++)
				{
					float enemyTimeDeltaPosition = enemyTimeDelta + (t * timeForEachIter * enemyPathSpeed * .01f);

					// Stops once the existing enemy would pass 1, the end of its path.
					if (enemyTimeDeltaPosition > 1f)
					{
						break;
					}

					float newEnemyDeltaPosition = (t * timeForEachIter * newPathSpeed * .01f);

					if (enemyTimeDeltaPosition - newEnemyDeltaPosition < .2f && 
						enemyTimeDeltaPosition > .7f)
					{
						hotSpot = true;
						break;
					}

					// Catches the step where the candidate moves from behind the enemy to ahead of
					// it.
					if (prevDistance > previousPosition && 
						enemyTimeDeltaPosition < newEnemyDeltaPosition &&
						enemyTimeDeltaPosition > .7f)
					{
						hotSpot = true;
						break;
					}

					previousPosition = newEnemyDeltaPosition;
					prevDistance = enemyTimeDeltaPosition;
				}
			}

			return hotSpot;
		}

		#endregion
	}
	#endregion

	#region Private Static read-only variables.

	/// <summary>
	/// A single cached WaitForSeconds of SpawnCheckCycle. It runs on scaled time, so spawn checks
	/// slow down whenever Time.timeScale is lowered.
	/// </summary>
	private static readonly YieldInstruction SpawnWaiter         = new WaitForSeconds(SpawnCheckCycle);
	/// <summary>
	/// Static and reused for every candidate in every session; Spawning overwrites its fields
	/// before each round of checks.
	/// </summary>
	private static readonly SpawnState       sharedSpawnState    = new SpawnState();

	#endregion

	#region Public consts.

	/// <summary>
	/// IDs handed to CallbackManager and sent back through OnCallback; each must keep a matching
	/// case in that switch.
	/// </summary>
	public const int MID_ON_VICTORY = 0;
	public const int MID_ON_GAME_OVER = 1;
	public const int MID_HIDE_GROUP = 2;
	public const int MID_ON_TURN = 3;
	public const int MID_ON_TURN_END = 4;
	public const int MID_DELAYED_RESTORE_TIME = 5;
	public const int MID_DELAYED_PAUSE_TIME = 6;
	public const int MID_ON_REFILL = 7;
	public const int MID_ON_REFILL_END = 8;

	#endregion

	#region Private consts.

	/// <summary>
	/// Also used as the time scale while the view turns between paths.
	/// </summary>
	private const float SpawnCheckCycle = 0.1f;
	private const float turnThreshhold = .15f;

	#endregion

	#region Public variables.

	#region Cached CallbackManagement tokens
	/// <summary>
	/// Each token holds the most recently scheduled job of its kind, so it can be cancelled from
	/// FreeTokens or OnDisable.
	/// </summary>
	public JobCancellationToken OnVictoryToken;
	public JobCancellationToken OnGameOverToken;
	public JobCancellationToken HideGroupToken;
	public JobCancellationToken OnTurnToken;
	public JobCancellationToken DelayedRestoreTimeToken;
	public JobCancellationToken DelayedPauseTimeToken;
	public JobCancellationToken OnRefillToken;
	#endregion


	/// <summary>
	/// Length passed to the periodic callback that drives OnTurn.
	/// </summary>
	public float TurnDuration = .3f;

	#endregion


	#region Internal variables.

	/// <summary>
	/// Enemies on the field. Enemies move to EnemiesOnTower when they reach it; three there means
	/// defeat, and the star count is 3 minus that count.
	/// </summary>
	internal List<BaseEnemy>  CurrentEnemies  = new List<BaseEnemy>();
	internal List<BaseEnemy>  EnemiesOnTower  = new List<BaseEnemy>();

	#endregion

	/// <summary>
	/// Backing field for SlotSelected. Writing it directly skips the change notifications that the
	/// property sends.
	/// </summary>
	public static int slotSelected = 0;
	public static List<SpawnInfo> SpawnInfos = new List<SpawnInfo>();
	public static List<GameArrow> GameArrows = new List<GameArrow>();

	#region Callbacks

	/// <summary>
	/// Receives every scheduled callback. The time argument is forwarded only to OnTurn and
	/// OnRefill, where it is the interpolation progress. Unknown IDs are ignored.
	/// </summary>
	public void OnCallback(int methodID, float time)
	{
		switch (methodID)
		{
			case MID_ON_VICTORY:
				OnVictory();
				break;
			case MID_ON_GAME_OVER:
				OnGameOver();
				break;
			case MID_HIDE_GROUP:
				HideGroup();
				break;
			case MID_ON_TURN:
				OnTurn(time);
				break;
			case MID_ON_TURN_END:
				OnTurnEnd();
				break;
			case MID_DELAYED_RESTORE_TIME:
				DelayedRestoreTime();
				break;
			case MID_DELAYED_PAUSE_TIME:
				DelayedPauseTime();
				break;
			case MID_ON_REFILL:
				OnRefill(time);
				break;
			case MID_ON_REFILL_END:
				OnRefillEnd();
				break;
		}
	}

	#endregion

	#region Callback management

	public void FreeTokens()
	{
		OnVictoryToken.Cancel();
		OnGameOverToken.Cancel();
		HideGroupToken.Cancel();
		OnTurnToken.Cancel();
		DelayedRestoreTimeToken.Cancel();
		DelayedPauseTimeToken.Cancel();
		OnRefillToken.Cancel();
	}

	/// <summary>
	/// Unity calls this when the component is disabled. Cancelling here stops pending jobs from
	/// calling back into a disabled object.
	/// </summary>
	public void OnDisable()
	{
		OnVictoryToken.Cancel();
		OnGameOverToken.Cancel();
		HideGroupToken.Cancel();
		OnTurnToken.Cancel();
		DelayedRestoreTimeToken.Cancel();
		DelayedPauseTimeToken.Cancel();
		OnRefillToken.Cancel();
	}
	#endregion

	#region EndlessMode
	/// <summary>
	/// Enemy database indices ordered by UnlockOrder. Endless waves draw from its first
	/// UnlockedEnemyIndex entries.
	/// </summary>
	private int[] OrderedEnemyIDs;
	/// <summary>
	/// Bit mask of paths for endless mode; only bit 2 is added here.
	/// </summary>
	private int AvailablePaths = 0;
	private int UnlockedEnemyIndex;
	private int WaveCounter;
	private int EnemyPerWave;
	private int EnemyIncrementPerWave;
	private int CurrentEnemyIndex = 0;
	private LevelGeneratorPattern EndlessModePattern;

	/// <summary>
	/// The array is one shorter than the database. Slot i holds the index of the enemy whose
	/// UnlockOrder is i, so only UnlockOrder values 0 through Length-2 are looked up.
	/// </summary>
	private void CalculateEnemiesOrder()
	{
		EnemyData[] enemyData = Loader<EnemyDatabase>.Instance.Enemies;
		OrderedEnemyIDs = new int[enemyData.Length - 1];

		for (int i = 0; i < OrderedEnemyIDs.Length; i++)
		{
			OrderedEnemyIDs[i] = enemyData.FindIndex(p => p.UnlockOrder == i, 0);
		}
	}

	/// <summary>
	/// Endless defaults: all five paths weighted equally, one enemy on screen at a time, and delays
	/// of 3 to 4. EnemiesDistribution gets one zero per database entry so it can be indexed by
	/// enemy ID. One enemy type is unlocked and a wave holds four enemies.
	/// </summary>
	private void InitializeDefaultEndlessModeVariables()
	{
		EndlessModePattern = new LevelGeneratorPattern();
		EndlessModePattern.PathDistribution[0]     = 1;
		EndlessModePattern.PathDistribution[1]     = 1;
		EndlessModePattern.PathDistribution[2]     = 1;
		EndlessModePattern.PathDistribution[3]     = 1;
		EndlessModePattern.PathDistribution[4]     = 1;
		EndlessModePattern.SimultaniousEnemiesOnScreen = 1;
		EndlessModePattern.MinDelay                    = 3f;
		EndlessModePattern.MaxDelay                    = 4f;

		for (int i = 0; i < Loader<EnemyDatabase>.Instance.Enemies.Length; i++)
		{
			EndlessModePattern.EnemiesDistribution.Add(0);
		}

		UnlockedEnemyIndex = 1;
		WaveCounter        = 0;
		EnemyPerWave       = 4;
		EnemyIncrementPerWave = 1;
		AvailablePaths      = AvailablePaths.AddBit(2);
	}

	/// <summary>
	/// Order matters here. InitializeDefaultVariables resets the shared flags first, and
	/// CalculateEnemiesOrder must run before InitializeWave, which indexes OrderedEnemyIDs. The
	/// coroutine is stored in SpawningEnumerator so StopSpawning can stop it.
	/// </summary>
	public void StartEndlessMode()
	{
		InitializeDefaultVariables();
		InitializeDefaultEndlessModeVariables();
		CalculateEnemiesOrder();
		FadeableGUI<GameGUI>.Show();
		FadeableGUI<GamePauseGUI>.Show();
		IsEndGameHandled = false;
		InitializeWave();
		RalroRoSingleton<IngameGUI>.Instance.MapArrows();
		IngameGUI.MapSpecialAbilities();
		MiniMapGUI.InitMinimap();
		SlotSelected     = 0;
		SurvivalMode.Initialize();
		StartCoroutine(SpawningEnumerator = EndlessSpawn());
	}

	/// <summary>
	/// Resets the finished count that EndlessSpawn waits on. It then draws EnemyPerWave enemy types
	/// at random from the unlocked part of OrderedEnemyIDs, adds one to each drawn type's count,
	/// and regenerates the pattern from those counts.
	/// </summary>
	private void InitializeWave()
	{
		CurrentEnemyIndex = 0;
		enemiesFinished = 0;
		for (int i = 0; i < EndlessModePattern.EnemiesDistribution.Count; i++)
		{
			EndlessModePattern.EnemiesDistribution[i] = 0;
		}

		for (int i = 0; i < EnemyPerWave; i++)
		{
			EndlessModePattern.EnemiesDistribution[OrderedEnemyIDs[RandomExtension.Range(0, UnlockedEnemyIndex)]]++;
		}

		EndlessModePattern.Generate();
	}

	/// <summary>
	/// Traced from the defaults. Wave 1 has 5 enemies and the on-screen cap rises to 2. Wave 2 has
	/// 6, a second type unlocks and delays shrink to 2.4–3.2. Wave 4 has 8, a third type unlocks
	/// and the cap reaches 3. At wave 5 the increment becomes 2, so wave 6 has 11.
	/// </summary>
	private void AdvanceWave()
	{
		WaveCounter++;
		EnemyPerWave += EnemyIncrementPerWave;
		if (WaveCounter % 2 == 0)
		{
			UnlockedEnemyIndex = Mathf.Min(UnlockedEnemyIndex + 1, OrderedEnemyIDs.Length);
			EndlessModePattern.MinDelay *= .8f;
			EndlessModePattern.MaxDelay *= .8f;
		}

		// Computed after this wave's growth, so a new increment first applies on the following
		// wave.
		EnemyIncrementPerWave = WaveCounter / 5 + 1;

		if (WaveCounter % 3 == 1)
		{
			EndlessModePattern.SimultaniousEnemiesOnScreen++;
		}
	}

	/// <summary>
	/// Each pass runs Spawning to completion, then waits frame by frame until enemiesFinished
	/// equals EnemyPerWave exactly. Only then does it build the next wave, one second later.
	/// </summary>
	public IEnumerator EndlessSpawn()
	{
		while (true)
		{
			yield return StartCoroutine(Spawning(EndlessModePattern));
			while (enemiesFinished != EnemyPerWave)
			{
				yield return null;
			}

			AdvanceWave();
			InitializeWave();
			yield return new WaitForSeconds(1f);
		}
	}

	private void SpawnSingle(int enemyID)
	{
	}

	/// <summary>
	/// Places one enemy on each of paths 0 to 4 at once, without the SpawnState checks.
	/// </summary>
	private void SpawnCharge(int enemyID)
	{
		SpawnEnemy(enemyID, 0);
		SpawnEnemy(enemyID, 1);
		SpawnEnemy(enemyID, 2);
		SpawnEnemy(enemyID, 3);
		SpawnEnemy(enemyID, 4);
	}

	/// <summary>
	/// Places five enemies on path 2 at once, without the SpawnState checks.
	/// </summary>
	private void SpawnRush(int enemyID)
	{
		SpawnEnemy(enemyID, 2);
		SpawnEnemy(enemyID, 2);
		SpawnEnemy(enemyID, 2);
		SpawnEnemy(enemyID, 2);
		SpawnEnemy(enemyID, 2);
	}

	#endregion

	/// <summary>
	/// Per-session statistics. ResetStatistic clears them and SaveStatistics adds them to the saved
	/// totals.
	/// </summary>
	public static string KillerName;
	public static int    EnemiesKilled;
	public static int    ArrowsShot;
	public static int    ArrowsHit;
	public static bool   IsFirstTry;
	public static bool   IsPlaying;
	public static bool   IsEndlessMode;


	public bool IsTurning;
	public static bool IsGameOver;
	public bool DisableArrowDecrease;
	public bool AlwaysShowHeadshots;
	public bool IsShootingBlocked;

	public SpecialAbilityEnum CurrentSpecialAbility = SpecialAbilityEnum.None;


	public enum SpecialAbilityEnum
	{
		None = 0,
		Tar  = 1,
	}


	public bool DisallowRefill;
	public bool DisableKillCam;
	/// <summary>
	/// Count of finished enemies, raised only through the EnemiesFinished setter and reset when a
	/// level or wave starts.
	/// </summary>
	private int enemiesFinished;

	public float SpeedUpFactor;
	/// <summary>
	/// The time scale that DoRestoreTime returns to.
	/// </summary>
	public float GlobalTimeScale;

	public Arrow KillCamArrow;

	public static void ResetStatistic()
	{
		KillerName    = string.Empty;
		EnemiesKilled = 0;
		ArrowsShot    = 0;
		ArrowsHit     = 0;
		IsFirstTry     = false;
	}

	/// <summary>
	/// Adds the session counts to the persistent totals. In this class only OnVictory and
	/// OnGameOver call it, so sessions left through Restart, Smith or Menu add nothing.
	/// </summary>
	public static void SaveStatistics()
	{
		TinyData.Instance.EnemiesKilledCount += EnemiesKilled;
		TinyData.Instance.ArrowsShot         += ArrowsShot;
		TinyData.Instance.ArrowsHit          += ArrowsHit;
	}

	[CBMethod]
	private void OnVictory()
	{
		RalroRoSingleton<PostEffectManager>.Instance.StartBlur();
		HPBarGUI.HideAll();
		SaveStatistics();
		FadeableGUI<VictoryGUI>.Show();
	}

	[CBMethod]
	private void OnGameOver()
	{
		RalroRoSingleton<PostEffectManager>.Instance.StartBlur();
		HPBarGUI.HideAll();
		SaveStatistics();
		FadeableGUI<GameOverGUI>.Show();
	}

	[CBMethod]
	private void HideGroup()
	{
		RalroRoSingleton<GameGUI>.Instance.HideGroup();
	}

	/// <summary>
	/// TurnToPathEnumerator waits for this to be true before starting a turn.
	/// </summary>
	public bool CanTurn = true;
	public bool TowerAbilityInitialized;
	public bool NonTowerAbilityInitialized;
	/// <summary>
	/// Lets EndCurrentGame do its work only once per session; StartLevel and StartEndlessMode clear
	/// it.
	/// </summary>
	public bool IsEndGameHandled;
	/// <summary>
	/// TurnToPath refuses to turn while the current path equals this. It is reset to -1, which
	/// matches no path.
	/// </summary>
	public int OverridePath;

	private Vector3[][] pathList;

	public static Level CurrentLevel;
	public static LevelStat CurrentStat;

	#region Properties
	/// <summary>
	/// Loaded on first access and kept afterwards. A later change of PathIndexToUse is not picked
	/// up by this instance.
	/// </summary>
	public Vector3[][] PathList
	{
		get
		{
			if (pathList == null)
			{
				pathList = Paths.GetPathList(SceneManager.Instance.PathIndexToUse);
			}

			return pathList;
		}
	}

	public static LevelPathways CurrentPathways
	{
		get
		{
			return Paths.Instance.LevelPathwayses[SceneManager.Instance.PathIndexToUse];
		}
	}

	public Vector3[] CurrentPath
	{
		get
		{
			return PathList[Instance.CurrentIndex];
		}
	}

	/// <summary>
	/// Every write notifies ArrowSpawner and IngameGUI, including a write of -1 from OnArrowFired.
	/// </summary>
	public static int SlotSelected
	{
		get
		{
			return slotSelected;
		}
		set
		{
			slotSelected = value;

			ArrowSpawner.Instance.OnSelectedSlotChanged(slotSelected);
			RalroRoSingleton<IngameGUI>.Instance.OnSelectedSlotChanged(slotSelected);
		}
	}

	static CompletedLevel CurrentCompletedLevel
	{
		get
		{
			return TinyData.Instance.CompletedLevels[TinyData.Instance.SelectedLevel];
		}
	}

	/// <summary>
	/// Requires SlotSelected to be a valid index into GameArrows.
	/// </summary>
	public static GameArrow SelectedArrow
	{
		get
		{
			return GameArrows[SlotSelected];
		}
	}

	/// <summary>
	/// The setter ignores the assigned value and adds one. Example: ten spawn entries and two
	/// enemies on the tower; the tenth write calls Win, giving one star.
	/// </summary>
	public int EnemiesFinished
	{
		get
		{
			return enemiesFinished;
		}
		set
		{
			enemiesFinished += 1;
			if (enemiesFinished == SpawnInfos.Count &&
				EnemiesOnTower.Count < 3 && IsEndlessMode == false)
			{
				Win();
			}
		}
	}

	#endregion Properties

	#region Win/Defeat/Game End

	/// <summary>
	/// Does nothing after game over. Otherwise it ends the session as a win, records 3 minus the
	/// tower count as stars, hides the group after 1 second and shows victory after 2.
	/// </summary>
	public static void Win()
	{
		if (IsGameOver) { return; }

		EndCurrentGame(true);

		TinyData.Win(CurrentLevel, 3 - Instance.EnemiesOnTower.Count);

		Instance.HideGroupToken = CallbackManager.DelayedCallback(Instance, GameControl.MID_HIDE_GROUP, 1f, false);
		Instance.OnVictoryToken = CallbackManager.DelayedCallback(Instance, GameControl.MID_ON_VICTORY, 2f, false);
	}

	/// <summary>
	/// Enemies on the tower explode. Enemies on the field explode if past 0.95 of their path and go
	/// idle otherwise.
	/// </summary>
	public void Explode(TowerDestroyTypeEnum destroyType)
	{
		SceneManager.Instance.TowerDestroy.Play(destroyType);

		Shooter.Instance.OnExplosion();

		for (int i = 0, cnt = EnemiesOnTower.Count; i < cnt; i++)
		{
			EnemiesOnTower[i].OnExplosion(true);
		}
		for (int i = 0; i < CurrentEnemies.Count; i++)
		{
			if (CurrentEnemies[i].TimeDelta > .95f)
			{
				CurrentEnemies[i].OnExplosion(true);
			}
			else
			{
				CurrentEnemies[i].Idle();
			}
		}
	}

	public static void Defeat(string killerName)
	{
		KillerName = killerName;
		Defeat();
	}

	/// <summary>
	/// Does not check IsGameOver itself, but EndCurrentGame only does its work once per session.
	/// The level defeat is recorded only when CurrentStat has not been saved yet. The if (enemy)
	/// test uses Unity's object truth check, which is false for null or destroyed objects.
	/// </summary>
	public static void Defeat(BaseEnemy enemy = null)
	{
		EndCurrentGame();

		if (enemy != null)
		{
			KillerName = EnemyDatabase.ENEMY_TYPE_NAMES[enemy.EnemyId];
		}

		if (CurrentStat.Saved == false)
		{
			TinyData.Defeat(CurrentLevel);
		}

		for (int i = 0, cnt = Instance.CurrentEnemies.Count; i < cnt; i++)
		{
			Instance.CurrentEnemies[i].Idle();
		}

		if (enemy)
		{
			enemy.OnDifferentEnding();
		}

		Instance.HideGroupToken = CallbackManager.DelayedCallback(Instance, GameControl.MID_HIDE_GROUP, 1f, false);
		Instance.OnGameOverToken = CallbackManager.DelayedCallback(Instance, GameControl.MID_ON_GAME_OVER, 4f, false);

		ArrowSpawner.Instance.DisableShoot(16);

		IsGameOver = true;
	}

	/// <summary>
	/// On the first call of a session it evaluates the balancer, hides the pause GUI and stops
	/// play. After the first tutorial or on a win, it then subtracts each slot's UsedAmount from
	/// the saved arrow of the same InternalType.
	/// </summary>
	static void EndCurrentGame(bool won = false)
	{
		if (Instance.IsEndGameHandled) { return; }
		PlayBalancer.Evaluate(won);
		RalroRoSingleton<GamePauseGUI>.Instance.SetActive(false);

		IsPlaying          = false;
		Instance.IsEndGameHandled = true;

		var isTutorialPassed = TinyData.IsFirstTutorialCompleted;

		if (isTutorialPassed || won)
		{
			for (int i = 0, cnt = GameArrows.Count; i < cnt; i++)
			{
				// Copies the loop index so the lambda reads this iteration's value.
				var index = i;
				TinyData.Instance.Arrows.Find(p => p.InternalType == GameArrows[index].InternalType).Quantity -=
					GameArrows[index].UsedAmount;
			}
		}
	}

	/// <summary>
	/// The private setter notifies the minimap. InitializeDefaultVariables writes the field
	/// directly instead and relies on OpenPath to notify.
	/// </summary>
	public int CurrentIndex
	{
		get
		{
			return currentIndex;
		}
		private set
		{
			currentIndex = value;
			MiniMapGUI.Instance.OnSelectedPathChanged(currentIndex);
		}
	}

	public static int EnemyCount
	{
		get
		{
			return Instance.CurrentEnemies.Count;
		}
	}

	public static int StarCount
	{
		get
		{
			return 3 - Instance.EnemiesOnTower.Count;
		}
	}

	#endregion

	/// <summary>
	/// Path the view turned away from; OnTurn and OnTurnEnd read it.
	/// </summary>
	private int previousIndex;
	private int currentIndex;
	/// <summary>
	/// Bit mask of paths opened so far, so each path is announced to the minimap once.
	/// </summary>
	private int pathOpened;

	public static AudioSourceComp CurrentMusic;

	public void AddEnemy(BaseEnemy be)
	{
		CurrentEnemies.Add(be);
	}

	/// <summary>
	/// When the field becomes empty and entries remain, CurrentDelay jumps to the next entry's
	/// Delay. Example: a CurrentDelay of 2 and a next Delay of 5 give 2 + (5 − 2) = 5. Spawning
	/// needs strictly more, so the entry spawns on the check after the next time gain.
	/// </summary>
	public void RemoveEnemy(BaseEnemy be)
	{
		CurrentEnemies.Remove(be);

		if (CurrentEnemies.Count == 0 && SpawnedEnemyIndex < SpawnInfos.Count)
		{
			CurrentDelay += SpawnInfos[SpawnedEnemyIndex].Delay - CurrentDelay;
		}
	}

	/// <summary>
	/// Moves the enemy from the field to the tower. The third arrival, or instantDefeat, triggers
	/// Defeat with this enemy as the killer.
	/// </summary>
	public void AddTowerEnemy(BaseEnemy be, bool instantDefeat = false)
	{
		RemoveEnemy(be);

		EnemiesOnTower.Add(be);

		if (EnemiesOnTower.Count == 3 || instantDefeat)
		{
			Defeat(be);
		}
	}

	public void RemoveTowerEnemy(BaseEnemy be)
	{
		EnemiesOnTower.Remove(be);
	}

	private void OpenPath(int index, bool isReset = false)
	{
		pathOpened = pathOpened.AddBit(index);
		MiniMapGUI.Instance.OnPathOpened(index);
	}

	/// <summary>
	/// Clears the HP bar registry. Outside endless mode it takes the level through DeepClone and
	/// starts the intro when PreTutorial is 1.
	/// </summary>
	public override void RalroRoAwake()
	{
		base.RalroRoAwake();

		HPBarGUI.Instances.Clear();

		if (IsEndlessMode == false)
		{
			CurrentLevel = LevelSettings.GetCurrentLevel.DeepClone();

			if (CurrentLevel.PreTutorial == 1)
			{
				Intro.Init();
			}
		}
	}

	/// <summary>
	/// Resets statistics, then starts ambient sound and music for the selected setting. Endless
	/// mode clears special slots 0 and 1, gives a single slot of arrow type 0 with 100 arrows, and
	/// starts at once. Otherwise shooting is disabled and the day hint is shown.
	/// </summary>
	private void Start()
	{
		ResetStatistic();

		IsPlaying = true;
		ChanceToChest = 0;

		if (TinyData.Instance.SelectedSettingType == LevelSettingTypeEnum.Dwarf)
		{
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_Environment_Level2_wav.Play();
		}
		else
		{
			AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_Environment_Level13_wav.Play();
		}

		switch (TinyData.Instance.SelectedSettingType)
		{
			case LevelSettingTypeEnum.Man:
				CurrentMusic = AudioManagerGenerated.Assets_Music_Human_Loop_wav.Play();
				break;
			case LevelSettingTypeEnum.Dwarf:
				CurrentMusic = AudioManagerGenerated.Assets_Music_Dwarf_Loop_wav.Play();
				break;
			case LevelSettingTypeEnum.Elf:
				CurrentMusic = AudioManagerGenerated.Assets_Music_Elf_Loop_wav.Play();
				break;
			default:
				break;
		}

		if (IsEndlessMode)
		{
			TinyData.Instance.SelectedArrows[0] = -1;
			TinyData.Instance.SelectedArrows[1] = -1;
			GameArrows.Clear();
			GameArrows.Add(new GameArrow() {
				InternalType = 0,
				Quantity = 100,
				CurrentQuantity = 100
			});
			StartEndlessMode();
		}
		else
		{
			ArrowSpawner.Instance.DisableShoot(2);
			FadeableGUI<DayHintGUI>.Show();
		}
	}

	public void StartMenuMusic(float fade)
	{
		switch (TinyData.Instance.SelectedSettingType)
		{
			case LevelSettingTypeEnum.Man:
				CurrentMusic = AudioManagerGenerated.Assets_Music_Human_Loop_wav.Play();
				break;
			case LevelSettingTypeEnum.Dwarf:
				CurrentMusic = AudioManagerGenerated.Assets_Music_Dwarf_Loop_wav.Play();
				break;
			case LevelSettingTypeEnum.Elf:
				CurrentMusic = AudioManagerGenerated.Assets_Music_Elf_Loop_wav.Play();
				break;
			default:
				break;
		}
	}

	public void InitializeGame()
	{
		FadeableGUI<GameGUI>.Show();

		ReloadLevel();
	}

	/// <summary>
	/// Rebuilds the slots. Slot 0 is always saved arrow 0, then one slot follows for each job whose
	/// selection is not -1. Example: selections [-1, 4] give slots [arrow 0, arrow 4], so slot
	/// numbers do not follow job indices.
	/// </summary>
	public void MapArrows()
	{
		var allArrows = TinyData.Instance.Arrows;
		var selectedArrows = TinyData.Instance.SelectedArrows;

		GameArrows.Clear();

		AddArrows(allArrows[0], false, -1);
		for (int i = 0; i < (int) GameArrowJobEnum.MAX; i++)
		{
			if (selectedArrows[i] != -1)
			{
				AddArrows(allArrows[selectedArrows[i]], true, i);
			}
		}
	}

	static void AddArrows(SpecialArrow current, bool isSpecial, int index)
	{
		// When SameSpecialArrow is set, the Special job adds no slot.
		if (TinyData.SameSpecialArrow && index == (int) GameArrowJobEnum.Special)
		{
			return;	
		}
		var quantity = current.CurrentQuantityByCurrentBow;

		GameArrows.Add(new GameArrow()
		{
			InternalType = current.InternalType,
			Quantity = quantity,
			CurrentQuantity = quantity
		});
	}

	/// <summary>
	/// Uses one arrow from the current slot, then selects the first slot that still has arrows.
	/// Example: slots [5, 3] with slot 1 selected become [5, 2], and selection returns to slot 0.
	/// When every slot is empty, the selection is -1 and the GUI is told about the last slot used,
	/// or slot 0.
	/// </summary>
	public void OnArrowFired()
	{
		var slot = SlotSelected;
		if (slot >= 0)
		{
			GameArrows[slot].CurrentQuantity--;
			RalroRoSingleton<IngameGUI>.Instance.OnQuantityChanged(slot);
		}

		SlotSelected = GameArrows.FindIndex(p => p.CurrentQuantity > 0);

		if (SlotSelected == -1)
		{
			RalroRoSingleton<IngameGUI>.Instance.OnSlotPressed(Mathf.Max(slot, 0));
		}
	}

	#region Button Actions

	/// <summary>
	/// Restart, Smith and Menu each end the session first, so arrow use is deducted. They record
	/// the end type only when CurrentStat is unsaved.
	/// </summary>
	public static void Restart()
	{
		EndCurrentGame();
		if(CurrentStat.Saved != true)
			CurrentStat.SetEndType(LevelStat.EndTypeEnum.Restart);
		GameManager.ReloadLevel();
	}

	public static void Smith()
	{
		EndCurrentGame();
		if (CurrentStat.Saved != true)
			CurrentStat.SetEndType(LevelStat.EndTypeEnum.Smith);
		CommonButtonActions.OnSmithButton();
	}

	public static void Menu()
	{
		EndCurrentGame();
		if (CurrentStat.Saved != true)
			CurrentStat.SetEndType(LevelStat.EndTypeEnum.Menu);
		CommonButtonActions.OnMenuButton(true);
	}

	#endregion Button Actions

	/// <summary>
	/// Starts a session with a new stat, cleared flags, unscaled speed factors and only path 2 open
	/// and selected.
	/// </summary>
	public void InitializeDefaultVariables()
	{
		Application.targetFrameRate = 60;

		CurrentStat = LevelStat.GetNew;

		CanTurn = true;
		IsGameOver = false;

		CurrentSpecialAbility = SpecialAbilityEnum.None;
		IsShootingBlocked = false;
		DisableKillCam = false;
		OverridePath = -1;
		SpeedUpFactor = 1f;
		GlobalTimeScale = 1f;

		pathOpened = 0;

		currentIndex = 2;
		OpenPath(CurrentIndex, true);
	}

	/// <summary>
	/// Regenerates the level pattern and resets defaults. The level starts only if PreTutorial and
	/// AdditionalTutorial are each 0 or completed; otherwise the first one still open starts.
	/// </summary>
	public void ReloadLevel()
	{
		CurrentLevel.Pattern.Generate(true);

		InitializeDefaultVariables();

		if (CurrentLevel.PreTutorial == 0 || TinyData.IsTutorialCompleted(CurrentLevel.PreTutorial))
		{
			if (TutorialControl.AdditionalTutorial == 0 || TinyData.IsTutorialCompleted(TutorialControl.AdditionalTutorial))
			{
				StartLevel();
			}
			else
			{
				RalroRoSingleton<TutorialControl>.Instance.StartTutorial(TutorialControl.AdditionalTutorial);
			}
		}
		else
		{
			RalroRoSingleton<TutorialControl>.Instance.StartTutorial(CurrentLevel.PreTutorial);
		}
	}

	/// <summary>
	/// needRemap false keeps the current arrow slots; donothing true skips the in-game arrow GUI
	/// remap. The enemies GUI is sized from SpawnInfos as it is at this call.
	/// </summary>
	public void StartLevel(bool needRemap = true, bool donothing = false)
	{
		FadeableGUI<GamePauseGUI>.Show();

		ArrowSpawner.Instance.EnableShoot(2);

		IsEndGameHandled = false;
		EnemiesGUI.Init(SpawnInfos.Count);

		if (needRemap)
		{
			MapArrows();
		}

		if (!donothing)
		{
			RalroRoSingleton<IngameGUI>.Instance.MapArrows();
		}

		IngameGUI.MapSpecialAbilities();
		MiniMapGUI.InitMinimap();
		SlotSelected = 0;
		enemiesFinished = 0;
		StartCoroutine(SpawningEnumerator = Spawning(CurrentLevel.Pattern));
	}

	/// <summary>
	/// Every SpawnCheckCycle of scaled time, the next entry is tested once CurrentDelay exceeds its
	/// Delay. CurrentDelay is never reset after a spawn, so every Delay counts from the start of
	/// spawning. Entries stay strictly in order, and a blocked entry holds back all the entries
	/// after it.
	/// </summary>
	IEnumerator Spawning(LevelGeneratorPattern pattern)
	{
		sharedSpawnState.SimultaniousEnemiesOnScreen = pattern.SimultaniousEnemiesOnScreen;
		sharedSpawnState.LowerPathsOpened = pattern.PathDistribution[(int) PathsEnum.DownLeft] > 0 ||
											pattern.PathDistribution[(int) PathsEnum.DownRight] > 0;
		sharedSpawnState.ValidPaths = 0;
		if (pattern.PathDistribution[(int) PathsEnum.DownLeft] > 0)
		{
			sharedSpawnState.ValidPaths = sharedSpawnState.ValidPaths.AddBit((int) PathsEnum.DownLeft);
		}
		if (pattern.PathDistribution[(int) PathsEnum.DownRight] > 0)
		{
			sharedSpawnState.ValidPaths = sharedSpawnState.ValidPaths.AddBit((int) PathsEnum.DownRight);
		}
		SpawnedEnemyIndex = 0;
		bool needDelay = false;
		float previousTime = Time.time;
		CurrentDelay = 0f;
		
		while (SpawnedEnemyIndex < SpawnInfos.Count)
		{
			if(CurrentDelay > SpawnInfos[SpawnedEnemyIndex].Delay)
			{
				sharedSpawnState.EnemyID = SpawnInfos[SpawnedEnemyIndex].EnemyID;
				sharedSpawnState.PathID = SpawnInfos[SpawnedEnemyIndex].PathID;
				sharedSpawnState.Info = Loader<EnemyDatabase>.Instance.Enemies[sharedSpawnState.EnemyID];

				// The checks run in this order and stop at the first true one. A reroute from
				// CheckPathRestriction is kept only if the spawn happens now; otherwise the next
				// tick reloads PathID from the entry.
				needDelay = sharedSpawnState.CheckUniqueRestriction(Instance.CurrentEnemies) ||
							sharedSpawnState.CheckPathRestriction(Instance.CurrentEnemies) ||
							sharedSpawnState.CheckSimultaniousEnemiesOnScreen(Instance.CurrentEnemies) ||
							sharedSpawnState.CheckForMaxNumberFromSameType(Instance.CurrentEnemies) ||
							sharedSpawnState.CheckForHotSpotNearTower(Instance.CurrentEnemies);

				if (needDelay == false)
				{
					SpawnEnemy(sharedSpawnState.EnemyID, sharedSpawnState.PathID);
					SpawnedEnemyIndex++;
				}

			}
			needDelay = false;
			// Time.time is scaled, so slowed time during a turn also slows the delay count.
			float currentTime = Time.time;
			CurrentDelay += (currentTime - previousTime);
			previousTime = currentTime;
			yield return SpawnWaiter;
		}

	}

    private int chestCount;
    private ChestTypeEnum chestToShow;

    private int ChanceToChest = 0;

	/// <summary>
	/// Counts the kill. Outside endless mode no chest rolls happen once every entry has spawned.
	/// Without stacking, the chance restarts each kill; with stacking it grows. Example: 5% per
	/// kill with no reward video gives 5%, 10%, 15%. OnChestFinished sets it back to zero.
	/// </summary>
	public void OnEnemyKilled(int enemyId, Vector3 position)
	{
		EnemiesKilled++;
		if (SpawnedEnemyIndex >= SpawnInfos.Count && IsEndlessMode == false)
		{
			return;
		}
        TinySettings tinySettings = Loader<TinySettings>.Instance;
		if (chestActive == false && TinyData.IsTutorialCompleted(tinySettings.TutorialNeededForChest) && chestCount < tinySettings.GetChestCountPerGame)
		{
            if (tinySettings.IsChestChanceStacking == false)
                ChanceToChest = 0;

            chestToShow = ChestTypeEnum.None;
            bool canUseRewardAction = false;
            for (int i = 0; i < tinySettings.RewardItems.Count; i++)
            {
                if (tinySettings.RewardItems[i].CanUseInAction())
                {
                    canUseRewardAction = true;
                }
            }
            ChanceToChest += tinySettings.ChestPercentage;
            if (canUseRewardAction && TinyAds.IsRewardVideoReadyToShow)
            {
                ChanceToChest += tinySettings.RewardedChestPercentage;
            }
			if (RandomExtension.Percentage(ChanceToChest))
			{
				// && binds tighter than ||. With no reward video the chest is always Normal. With
				// a video and a usable reward item it is always Rewarded. With a video but no
				// usable item a coin flip decides.
				if (RandomExtension.Boolean && canUseRewardAction == false || TinyAds.IsRewardVideoReadyToShow == false)
				{
					chestToShow = ChestTypeEnum.Normal;
				}
				else
				{
					chestToShow = ChestTypeEnum.Rewarded;
				}
				chestCount++;
			}

			if (chestToShow != ChestTypeEnum.None)
			{
				chestActive = true;
				RalroRoSingleton<IngameGUI>.Instance.SpawnChest(position);
			}
		}
	}


	/// <summary>
	/// Scaled seconds since Spawning began, plus any jumps from RemoveEnemy.
	/// </summary>
	private float CurrentDelay;
	/// <summary>
	/// Index of the next SpawnInfos entry to place.
	/// </summary>
	private int SpawnedEnemyIndex;


	IEnumerator SpawningEnumerator;	

	public void SpawnEnemy(SpawnInfo enemy)
	{
		SpawnEnemy(enemy.EnemyID, enemy.PathID);
	}

	/// <summary>
	/// Opens the path on its first use. The enemy comes from the pool at the path's first point,
	/// turned (pathID − 2) × 30 degrees about the up axis: path 0 is −60°, path 2 is 0° and path 4
	/// is +60°.
	/// </summary>
	public void SpawnEnemy(int enemyID, int pathID)
	{
		if (pathOpened.HasBit(pathID) == false)
		{
			OpenPath(pathID);
		}

		var newEnemy = ObjectPool.Instantiate<BaseEnemy>(Loader<EnemyDatabase>.Instance.Enemies[enemyID].Object, PathList[pathID][0], Quaternion.AngleAxis((pathID - 2) * 30, Vector3.up));
		newEnemy.Reset(pathID, enemyID);
	}

	/// <summary>
	/// Ignored after game over, when already on that path, while a turn is waiting to start, or
	/// while the current path equals OverridePath.
	/// </summary>
	public void TurnToPath(int index)
	{
		if (IsGameOver || CurrentIndex == index || TurnToPathEnumeratorCache != null || CurrentIndex == OverridePath)
		{
			return;
		}
			StartCoroutine(TurnToPathEnumeratorCache = TurnToPathEnumerator(index));
	}

	private IEnumerator TurnToPathEnumeratorCache;

	private Quaternion turnFromRotation;
	private Quaternion turnToRotation;
	
	private bool chestActive;

	/// <summary>
	/// Waits for CanTurn, switches the indices and drops the time scale to SpawnCheckCycle. It
	/// enables the target path and hands the rest of the turn to a periodic callback: OnTurn each
	/// step and OnTurnEnd at the end. The cache is cleared once the callback is scheduled.
	/// </summary>
	private IEnumerator TurnToPathEnumerator(int index)
	{
		while (!CanTurn)
		{
			yield return null;
		}

		previousIndex = CurrentIndex;
		CurrentIndex = index;

		SetTimeScale(SpawnCheckCycle);
		IsTurning = true;
		GameCamera.RequestStartChange();

		turnFromRotation = Quaternion.Euler(0f, (previousIndex - 2) * 30, 0f);
		turnToRotation = Quaternion.Euler(0f, (CurrentIndex - 2) * 30, 0f);

		PathManager.Instance.Paths[index].SetEnabled(true);

		OnTurnToken = CallbackManager.PeriodicCallback(this, MID_ON_TURN, MID_ON_TURN_END, TurnDuration);

		TurnToPathEnumeratorCache = null;
	}

	[CBMethod]
	private void OnTurn(float delta)
	{
		var camera = RalroRoSingleton<CameraRotator>.Instance;
		var cameraPositions = SceneManager.Instance.CameraPositions;
		var paths = PathManager.Instance.Paths;

		camera.cachedTransform.position = Vector3.Lerp(cameraPositions[previousIndex], cameraPositions[CurrentIndex], delta);
		camera.cachedTransform.rotation = Quaternion.Lerp(camera.Rotations[previousIndex], camera.Rotations[CurrentIndex], delta);

		Shooter.Instance.cachedTransform.rotation = Quaternion.Lerp(turnFromRotation, turnToRotation, delta);

		float alpha = Mathf.Lerp(0f, 1f, delta);
		paths[currentIndex].SetAlpha(alpha);
		paths[previousIndex].SetAlpha(1f - alpha);
	}

	[CBMethod(false)]
	private void OnTurnEnd()
	{
		if (GameManager.IsPaused == false && GameManager.CurrentTimeScale() > 0)
		{
			DoRestoreTime();
		}

		GameCamera.RequestStopChange();
		IsTurning = false;

		PathManager.Instance.Paths[previousIndex].SetEnabled(false);
	}

	/// <summary>
	/// Runs every frame from Update. It finds the enemy with the lowest threat, meaning the soonest
	/// to arrive, and turns to its path. Example: (1 − 0.5) / 0.1 = 5 against (1 − 0.8) / 0.1 = 2
	/// picks the second enemy. A candidate marked dead is never replaced, and if that is the first
	/// enemy the method returns.
	/// </summary>
	public void CalculateWorstPath()
	{
		if (CurrentEnemies.Count == 0) { return; }

		int worstPath = 0;

		for (int i = 1, cnt = CurrentEnemies.Count; i < cnt; i++)
		{
			if (!CurrentEnemies[worstPath].MarkAsDead &&
				CalculateEnemyThreat(CurrentEnemies[worstPath]) > CalculateEnemyThreat(CurrentEnemies[i]))
			{
				worstPath = i;
			}
		}

		if (worstPath == 0 && CurrentEnemies[worstPath].MarkAsDead) { return; }

		var worstPathIndex = CurrentEnemies[worstPath].PathIndex;

		if (CurrentIndex != worstPathIndex)
		{
            // While turning is blocked, it turns only when the current path has no enemies.
            bool IsCurrentPathHasEnemies = ArrowSpawner.Instance.TurnBlocked && CurrentEnemies.Any(p => p.PathIndex == CurrentIndex);
            if (ArrowSpawner.Instance.TurnBlocked == false || (ArrowSpawner.Instance.TurnBlocked && IsCurrentPathHasEnemies == false))
            {
                TurnToPath(CurrentEnemies[worstPath].PathIndex);
            }
		}
	}

	private static float CalculateEnemyThreat(BaseEnemy enemy)
	{
		// A negative speed returns 1000 and a zero speed gives infinity, so both rank as least
		// urgent.
		if (enemy.MoveSpeed < 0) { return 1000f; }
		return (1 - enemy.TimeDelta) / enemy.MoveSpeed;
	}

	public static void TarAbility()
	{
		SceneManager.Instance.TowerAbility.Activate();
	}

	public static void OnTarStart()
	{
		Instance.CurrentSpecialAbility = SpecialAbilityEnum.Tar;
	}

	public static void OnTarEnd()
	{
		Instance.CurrentSpecialAbility = SpecialAbilityEnum.None;
	}

	public static void SpecialAbility()
	{
		SceneManager.Instance.NonTowerAbility.Activate();
	}

	/// <summary>
	/// A positive delay schedules the restore to GlobalTimeScale; zero or below restores at once.
	/// </summary>
	public static void RestoreTime(float delay = .2f)
	{
		if (delay > 0)
		{
			Instance.DelayedRestoreTimeToken = CallbackManager.DelayedCallback(Instance, MID_DELAYED_RESTORE_TIME, delay);
		}
		else
		{
			DoRestoreTime();
		}
	}

	[CBMethod]
	public void DelayedRestoreTime()
	{
		DoRestoreTime();
	}

	static void DoRestoreTime()
	{
		SetTimeScale(Instance.GlobalTimeScale);
	}

	/// <summary>
	/// Unlike RestoreTime, the default delay of zero pauses at once.
	/// </summary>
	public static void PauseTime(float delay = 0f)
	{
		if (delay > 0)
		{
			Instance.DelayedPauseTimeToken = CallbackManager.DelayedCallback(Instance, MID_DELAYED_PAUSE_TIME, delay);
		}
		else
		{
			DoPauseTime();
		}
	}

	[CBMethod]
	public void DelayedPauseTime()
	{
		DoPauseTime();
	}

	static void DoPauseTime()
	{
		SetTimeScale(0f);
	}

	internal static void ForceStopKillCam()
	{
		if (Instance.KillCamArrow != null)
		{
			Instance.KillCamArrow.ForceStopKillCam();
		}
	}

	/// <summary>
	/// Stops the stored outer coroutine: Spawning for a level, or EndlessSpawn for endless mode.
	/// </summary>
	internal static void StopSpawning()
	{
		if (Instance.SpawningEnumerator != null)
		{
			Instance.StopCoroutine(Instance.SpawningEnumerator);
		}
	}

	/// <summary>
	/// Every time scale change in this class goes through here and writes Unity's global
	/// Time.timeScale.
	/// </summary>
	public static void SetTimeScale(float scale)
	{
		Time.timeScale = scale;
	} 

	#region Multi-iteration evaluation iterator.

	public void Update()
	{
		CalculateWorstPath();
	}

	#endregion Multi-iteration evaluation iterator.

	/// <summary>
	/// Freezes play through the RewardPopup time modifier and opens the chest popup. Opening and
	/// missing the chest both end in OnChestFinished.
	/// </summary>
	public static void RewardPopup()
	{
		GameManager.ChangeTimeScaleModifier((int)GameManager.TimeScaleModifierType.RewardPopup, 0f);
		Common.CurrentRewardPlacement = (int)RewardPlacementType.Chest;
		Common.RewardPopup(Instance.chestToShow, Instance.OnChestOpened, Instance.OnChestMissed);
	}

	#region Rewarded Chest
	public void OnChestOpened()
	{
		OnChestFinished();
	}

	public void OnChestMissed()
	{
		OnChestFinished();
	}

	/// <summary>
	/// Allows the next chest, resets the chance and lerps the RewardPopup modifier from 0 back to 1
	/// over 0.2.
	/// </summary>
	public void OnChestFinished()
	{
		chestActive = false;
		RalroRoSingleton<IngameGUI>.Instance.HideReward();
		ChanceToChest = 0;
		GameManager.LerpTimeModifier((int)GameManager.TimeScaleModifierType.RewardPopup, 0f, 1f, 0.2f);
	}

	#endregion

	#region INGAME_ARROW_REFILL
	/// <summary>
	/// False when not playing; otherwise true if any slot reports it can show a refill reward.
	/// </summary>
	public static bool CanRefillIngameArrow()
	{
		if (IsPlaying == false)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < GameArrows.Count; i++)
		{
			result |= GameArrows[i].CanShowRewardToRefill;
		}
		return result;
	}

	public void ShowRewardAnimation()
	{
		Refill();
	}


	/// <summary>
	/// Pooled snapshot of each slot's quantity when a refill starts, indexed like GameArrows. It is
	/// returned to the pool in OnRefillEnd.
	/// </summary>
	private List<int> rewardList;

	[CBMethod]
	private void OnRefill(float percentage)
	{
		for (int i = 0; i < GameArrows.Count; i++)
		{
			GameArrows[i].CurrentQuantity =
				MathfHelper.LerpUnClamped(rewardList[i], GameArrows[i].MaxQuantityByCurrentBow, percentage);
				RalroRoSingleton<IngameGUI>.Instance.OnQuantityChanged(i);
		}
	}

	[CBMethod(false)]
	private void OnRefillEnd()
	{
		RewardGUI.Instance.OnRewardAnimationFinished();
		ListPool<int>.Release(rewardList);

		for (int i = 0; i < GameArrows.Count; i++)
		{
			RalroRoSingleton<IngameGUI>.Instance.SwitchToNormalMode(i);
		}
	}

	/// <summary>
	/// Takes the snapshot and switches every slot to refill mode, then runs the refill callback for
	/// 1. The slot count must stay the same until it ends, because OnRefill indexes the snapshot by
	/// slot.
	/// </summary>
	private void Refill()
	{
		rewardList = ListPool<int>.Get();
		for (int i = 0; i < GameArrows.Count; i++)
		{
			rewardList.Add(GameArrows[i].CurrentQuantity);
			RalroRoSingleton<IngameGUI>.Instance.SwitchToRefillMode(i);
		}

		OnRefillToken = CallbackManager.PeriodicCallback(this, MID_ON_REFILL, MID_ON_REFILL_END, 1f);
	}

	#endregion
}
