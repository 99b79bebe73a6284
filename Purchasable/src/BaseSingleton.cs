/*
 * Turns a touch drag into a bow shot. Per-frame touch deltas set the vertical force, a predicted
 * trajectory is drawn while the finger is held, and on release delayed callbacks spawn the arrow,
 * may start a kill camera and then run the reload. Each of the three classes here receives
 * CallbackManagement calls by method ID, keeps the token returned when it schedules one, and
 * cancels it in FreeTokens and OnDisable. The trap plays its animation and then fades its leaf
 * sprites through a periodic callback. The ability slows game time and restores it after a delayed
 * callback.
 */
using System.Linq;
using RalroRo;
using UnityEngine;

public class ArrowSpawner : BaseSingleton<ArrowSpawner>, CallbackManagement.ICallbackReceiver
{
	/// <summary>
	/// Method IDs passed to CallbackManager and dispatched back in OnCallback; each needs a
	/// matching case there.
	/// </summary>
	public const int MID_LATE_RESET = 0;

	public const int MID_ENABLE_TURN = 1;

	public const int MID_ENABLE_SHOOT = 2;

	private const string TurnBlockKey = "TurnBlock";

	public CallbackManagement.JobCancellationToken LateResetToken;

	public CallbackManagement.JobCancellationToken EnableTurnToken;

	public CallbackManagement.JobCancellationToken EnableShootToken;

	/// <summary>
	/// Used only in RalroRoAwake to derive BaseY: with a bow force of -18, BaseY = (-18 + 21) *
	/// 0.44 = 1.32.
	/// </summary>
	private float BaseReferenceX = 21f;

	private float BaseReferenceYDelta = 0.44f;

	public float AlphaStart;

	public float AlphaEnd;

	public const float AlphaDenominator = 0.003921569f;

	/// <summary>
	/// Divisor for the bow force: a bow with force -18 gives CurrentForceForCalculations = 1, so
	/// the drag response scales with the bow relative to this value.
	/// </summary>
	public const float BaseForceForCalculations = -18f;

	private float CurrentForceForCalculations;

	private float CurrentForceByBow;

	/// <summary>
	/// Clamped finger index that currently owns the aiming drag, or -1 when no finger does.
	/// </summary>
	private int touchIndex = -1;

	public Vector3 Force;

	private bool displayIndicator;

	public int IndicatorDensity;

	public Vector2 xClamp;

	public Vector2 angleClamp;

	public LineRenderer Line;

	public LineRenderer TutorialLine;

	public Color TutorialLineStartColor;

	public Color TutorialLineEndColor;

	public bool CalculateEndPoint;

	private Color m_selectedColor = Color.white;

	/// <summary>
	/// Bit set of reasons shooting is disabled; DisableShoot and EnableShoot set and clear bits, so
	/// several blockers can be held independently.
	/// </summary>
	private int canShoot;

	private bool shootRequested;

	private bool turnBlocked;

	public float ReloadTime;

	public float SmoothDampDelta;

	private bool pressed;

	private bool released;

	private float BaseY;

	private bool FirstSkipped;

	/// <summary>
	/// Per-finger screen movement since that finger's last event, indexed by clamped fingerId, with
	/// the sign flipped when InvertControl is on.
	/// </summary>
	private Vector2[] DeltaData = new Vector2[MaxTouchSize];

	private bool[] NonGUIHit = new bool[MaxTouchSize];

	/// <summary>
	/// Sizes the per-finger arrays; touches past this count are skipped and finger IDs are clamped
	/// into 0..10.
	/// </summary>
	public const int MaxTouchSize = 11;

	private Vector2[] lastMouseposition = new Vector2[MaxTouchSize];

	private bool currentPressed;

	private bool currentReleased;

	private bool isPressed;

	public System.Func<bool> MoveBlocked;

	public System.Action OnValidForce;

	public bool ValidForceHandled;

	public System.Action<float> OnForceChanged;

	public float targetForce;

	public float deltaY;

	private float ScreenDPICoefficient;

	public Arrow GizmoArrow;

	public System.Func<bool> AllowShoot;

	public System.Action OnArrowShoot;

	/// <summary>
	/// Unknown method IDs fall through the switch and are ignored.
	/// </summary>
	public void OnCallback(int methodID, float time)
	{
		switch (methodID)
		{
		case MID_LATE_RESET:
			LateReset();
			return;
		case MID_ENABLE_TURN:
			EnableTurn();
			return;
		case MID_ENABLE_SHOOT:
			EnableShoot();
			return;
		}
	}

	public void FreeTokens()
	{
		LateResetToken.Cancel();
		EnableTurnToken.Cancel();
		EnableShootToken.Cancel();
	}

	public void OnDisable()
	{
		LateResetToken.Cancel();
		EnableTurnToken.Cancel();
		EnableShootToken.Cancel();
	}

	public bool CanShoot
	{
		get
		{
			return canShoot == 0;
		}
	}

	/// <summary>
	/// Clears only the bits in id: with canShoot = 64 | 1, EnableShoot(64) leaves 1, so CanShoot
	/// stays false.
	/// </summary>
	public void EnableShoot(int id)
	{
		canShoot &= ~id;
	}

	public void DisableShoot(int id)
	{
		canShoot |= id;
	}

	public bool ShootRequested
	{
		get
		{
			return shootRequested;
		}
		private set
		{
			shootRequested = value;
		}
	}

	/// <summary>
	/// True while aiming and also during the post-shot block that ShootArrow sets when TargetFocus
	/// is on, until EnableTurn runs.
	/// </summary>
	public bool TurnBlocked
	{
		get
		{
			return ShootRequested || turnBlocked;
		}
	}

	/// <summary>
	/// Starts with a white line and caches bow-derived values; in this class the bow force is read
	/// only here.
	/// </summary>
	public override void RalroRoAwake()
	{
		base.RalroRoAwake();
		OnSelectedSlotChanged(-1);
		CurrentForceByBow = Bows.CurrentSettingBow.Force;
		CurrentForceForCalculations = CurrentForceByBow / BaseForceForCalculations;
		BaseY = (CurrentForceByBow + BaseReferenceX) * BaseReferenceYDelta;
		// Normalizes drag distance to 300 dpi: at 450 dpi the coefficient is 1.5, and a 30-pixel
		// drag counts as 20.
		ScreenDPICoefficient = Screen.dpi / 300f;
	}

	/// <summary>
	/// The setter stores the color at half alpha, gives the line a start/end gradient whose alphas
	/// are AlphaStart and AlphaEnd scaled by AlphaDenominator, and tints the line material with the
	/// stored color.
	/// </summary>
	private Color selectedColor
	{
		get
		{
			return m_selectedColor;
		}
		set
		{
			m_selectedColor = value.SetAlpha(0.5f);
			Line.SetColors(m_selectedColor.SetAlpha(AlphaDenominator * AlphaStart), m_selectedColor.SetAlpha(AlphaDenominator * AlphaEnd));
			Line.material.SetColor(ShaderCommon.TINT_COLOR_ID, m_selectedColor);
		}
	}

	/// <summary>
	/// -1 means no slot and resets to white; otherwise the arrow type in that slot picks the line
	/// color from the arrow database.
	/// </summary>
	public void OnSelectedSlotChanged(int index)
	{
		if (index == -1)
		{
			selectedColor = Color.white;
		}
		else
		{
			selectedColor = Loader<ArrowDatabase>.Instance.Arrows[GameControl.GameArrows[index].InternalType].LineColor;
		}
	}

	/// <summary>
	/// Only a touch not over UI, and only while shooting is allowed, can take ownership; a second
	/// finger pressing while another aims sets GameControl.SlotSelected to 0 instead.
	/// </summary>
	private void OnPointerPressed(int i)
	{
		if (NonGUIHit[i] && CanShoot)
		{
			if (touchIndex == -1)
			{
				touchIndex = i;
				pressed = true;
				released = false;
				targetForce = 0f;
			}
			else
			{
				GameControl.SlotSelected = 0;
			}
		}
	}

	/// <summary>
	/// Releases from fingers that do not own the aim are ignored.
	/// </summary>
	private void OnPointerReleased(int i)
	{
		if (touchIndex == i)
		{
			touchIndex = -1;
			released = true;
			targetForce = 0f;
		}
	}

	public bool DrawGizmos;

	public float PrevDistance;

	public float Distance;

	public Vector3 LastPosition;

	public Vector3 GroundPosition;

	public float AdditionalY;

	public Vector3 MinPos;

	public Vector3 MaxPos;

	public float AnimAngle;

	public float TestAnimAngle;

	public float HitAngle;

	public float TestHitAngle;

	/// <summary>
	/// Order matters within a frame: input is read first, a fresh press may start aiming, the force
	/// updates from this frame's delta, the indicator is drawn from that force, and a release
	/// shoots. If the game ends mid-aim, the aim is dropped and shooting is blocked with the same
	/// bit LateReset uses.
	/// </summary>
	public void Update()
	{
		ProcessInput();
		if (CanStartShooting)
		{
			StartShooting();
		}
		if (CanMovingArrow)
		{
			MoveArrow();
		}
		if (CanDisplayIndicator)
		{
			DisplayIndicator();
		}
		if (CanShootArrow)
		{
			ShootArrow();
		}
		if (displayIndicator && GameControl.IsGameOver)
		{
			released = false;
			ShootRequested = false;
			displayIndicator = false;
			ForceClearIndicator();
			DisableShoot(64);
		}
	}

	/// <summary>
	/// Finger data is stored by clamped fingerId, not by loop index, so a finger keeps its slot as
	/// others lift.
	/// </summary>
	private void ProcessInput()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (i >= MaxTouchSize)
			{
				Debug.LogError("Too many touches!");
				continue;
			}
			Touch touch = Input.GetTouch(i);
			int index = touch.fingerId;
			index = Mathf.Clamp(index, 0, MaxTouchSize - 1);
			currentPressed = ((touch.phase == TouchPhase.Began) ? true : false);
			currentReleased = ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) ? true : false);
			if (currentPressed)
			{
				FirstSkipped = false;
				DeltaData[index] = Vector2.zero;
			}
			else if (!FirstSkipped && !Mathf.Approximately(touch.deltaPosition.y, 0f))
			{
				FirstSkipped = true;
				DeltaData[index] = Vector2.zero;
			}
			else
			{
				DeltaData[index] = (touch.position - lastMouseposition[index]) * ((!TinyData.Instance.InvertControl) ? 1 : (-1));
			}
			// Recorded before press handling so OnPointerPressed can reject touches that start
			// over UI.
			NonGUIHit[index] = !RalroRoSingleton<SharedEventSystem>.Instance.current.IsPointerOverGameObject(index);
			lastMouseposition[index] = touch.position;
			if (currentPressed && !currentReleased)
			{
				OnPointerPressed(index);
			}
			if (currentReleased)
			{
				OnPointerReleased(index);
			}
		}
	}

	private bool CanMovingArrow
	{
		get
		{
			return ShootRequested && CanShoot && !(touchIndex == -1);
		}
	}

	/// <summary>
	/// Example: a raw 30-pixel upward move at a coefficient of 1 gives 30 / 50 = 0.6, and
	/// SmoothStep gives 200 * 0.648 = 129.6, so an upward drag lowers targetForce for a positive
	/// CurrentForceForCalculations. Moves of 50 pixels or more saturate at 200.
	/// </summary>
	private void MoveArrow()
	{
		deltaY = DeltaData[touchIndex].y;
		deltaY /= ScreenDPICoefficient;
		deltaY = Mathf.Sign(deltaY) * Mathf.SmoothStep(0f, 200f, Mathf.Abs(deltaY / 50f));
		targetForce += -1f * (deltaY * TinyData.Instance.Sensitivity) * CurrentForceForCalculations;
		// Only the vertical force is aimed; the horizontal part is always the bow force.
		Force.x = CurrentForceByBow;
		// With a bow force of -18 the bounds passed to MinMax are -37.8 and 26.1.
		targetForce = RalroRo.Helpers.MathfHelper.MinMax(targetForce, CurrentForceByBow * 2.1f, -CurrentForceByBow * 1.45f);
		Force.y = targetForce;
		if (float.IsNaN(Force.y))
		{
			Force = Force.SetY(0f);
		}
		if (OnForceChanged != null)
		{
			OnForceChanged(Force.y);
		}
	}

	/// <summary>
	/// Needs an owning finger that has just pressed, at least one arrow with quantity left, and no
	/// shooting block from GameControl.
	/// </summary>
	private bool CanStartShooting
	{
		get
		{
			return CanShoot && touchIndex != -1 && pressed && GameControl.GameArrows.Any((GameArrow p) => p.CurrentQuantity > 0) && !BaseSingleton<GameControl>.Instance.IsShootingBlocked;
		}
	}

	private void StartShooting()
	{
		displayIndicator = true;
		ShootRequested = true;
		// Clearing pressed makes this run once per press.
		pressed = false;
		BaseSingleton<Shooter>.Instance.StartShooting();
	}

	private bool CanShootArrow
	{
		get
		{
			return ShootRequested && CanShoot && released && BaseSingleton<Shooter>.Instance.IsAlive;
		}
	}

	public void ForceClearIndicator()
	{
		Line.SetVertexCount(0);
	}

	/// <summary>
	/// Aim state is cleared before AllowShoot is asked, so a refused shot still ends the aim
	/// without spawning anything. When AllowShoot is unset or returns true, the arrow is spawned
	/// later in LateReset through CallOnce rather than here.
	/// </summary>
	private void ShootArrow()
	{
		released = false;
		ShootRequested = false;
		displayIndicator = false;
		ForceClearIndicator();
		if (AllowShoot != null)
		{
			if (AllowShoot())
			{
				if (OnArrowShoot != null)
				{
					OnArrowShoot();
				}
			}
			else
			{
				return;
			}
		}
		if (TinyData.Instance.TargetFocus)
		{
			// Cancelling first leaves at most one pending EnableTurn, so repeated shots extend the
			// turn block instead of stacking it.
			EnableTurnToken.Cancel();
			EnableTurnToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_ENABLE_TURN, 1f, false, false, 0);
			turnBlocked = true;
		}
		LateResetToken = CallbackManagement.CallbackManager.CallOnce(this, MID_LATE_RESET, true, false, 1);
	}

	private class PositionInfo
	{
		public Vector3 Position;

		public float Radius;

		public Vector3 Min;

		public Vector3 Max;

		public bool WillHit;
	}

	[CallbackManagement.CBMethod]
	private void LateReset()
	{
		if (GameControl.SlotSelected < 0)
		{
			return;
		}
		Arrow arrow = GizmoArrow = Arrow.SpawnArrow(cachedTransform.position, CameraRotator.CurrentRotation, selectedColor, Force, AdditionalY, GameControl.SelectedArrow.InternalType, BaseSingleton<GameControl>.Instance.CurrentIndex);
		if (TinyData.Instance.BloodMode && !BaseSingleton<GameControl>.Instance.DisableKillCam)
		{
			// With BloodMode on and the kill cam not disabled, the head check runs on 25% of
			// shots, or on every shot when AlwaysShowHeadshots is set.
			bool showByChance = Random.Range(0f, 1f) < 0.25f;
			if (BaseSingleton<GameControl>.Instance.AlwaysShowHeadshots || showByChance)
			{
				System.Collections.Generic.List<BaseEnemy> currentEnemies = BaseSingleton<GameControl>.Instance.CurrentEnemies;
				foreach (BaseEnemy enemy in currentEnemies)
				{
					// Skips dead or headless enemies, enemies on another path or with TimeDelta
					// above 0.8, those whose head cannot be sampled at the arrow's flight time,
					// and shots whose last point passes the first sampled target x.
					if (!enemy.IsAlive || enemy.HeadCollider == null || enemy.PathIndex != arrow.PathIndex || enemy.TimeDelta > 0.8f || !enemy.PositionSampledAtTimeDelta(arrow.Physic.TimeOfFlight, HitTypeEnum.Head) || arrow.Physic.LastPoint.x > ArrowPhysic.TargetPositions[0].x)
					{
						continue;
					}
					Vector3 headOffset = enemy.HeadCollider.bounds.center - enemy.cachedTransform.position;
					bool hitsHead = false;
					enemy.PositionsSampledAtTimeDelta(arrow.Physic.Times, HitTypeEnum.Head);
					float radius = enemy.HeadCollider.radius;
					// Steps k from 0 to 100 read TargetPositions[k] and Points[k + 1], so those
					// arrays need at least 101 and 102 entries. Only steps where the two x values
					// are within 1.2 units test the head circle against the arrow's box for that
					// step.
					for (int k = 0; k <= 100; k++)
					{
						Vector3 targetPosition = ArrowPhysic.TargetPositions[k];
						if (!(Mathf.Abs(targetPosition.x - arrow.Physic.Points[k + 1].x) > 1.2f))
						{
							bool intersects = PhysicsExtension.AABBCircleIntersection(arrow.Physic.AABBMin[k], arrow.Physic.AABBMax[k], targetPosition + headOffset, radius);
							// With AlwaysShowHeadshots, any tested step counts as a hit.
							hitsHead = hitsHead || intersects || BaseSingleton<GameControl>.Instance.AlwaysShowHeadshots;
						}
					}
					if (hitsHead)
					{
						arrow.ActivateKillCamera();
					}
				}
			}
		}
		// Blocks shooting until ReloadTime has passed, when the MID_ENABLE_SHOOT callback clears
		// the same bit.
		DisableShoot(64);
		EnableShootToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_ENABLE_SHOOT, ReloadTime, true, false, 0);
		BaseSingleton<Shooter>.Instance.PlayArrow();
		BaseSingleton<GameControl>.Instance.OnArrowFired();
	}

	[CallbackManagement.CBMethod]
	private void EnableTurn()
	{
		turnBlocked = false;
	}

	[CallbackManagement.CBMethod]
	private void EnableShoot()
	{
		EnableShoot(64);
	}

	public void OnDrawGizmos()
	{
		if (DrawGizmos)
		{
			float radius = 0.1f;
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(LastPosition, radius);
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(GroundPosition, radius);
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(MinPos, radius);
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(MaxPos, radius);
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(cachedTransform.position.AddY(AdditionalY), radius);
			Gizmos.color = Color.magenta;
			Gizmos.DrawSphere(cachedTransform.position, radius);
			Gizmos.color = Color.white;
		}
	}

	private bool CanDisplayIndicator
	{
		get
		{
			return displayIndicator && Force != Vector3.zero && BaseSingleton<Shooter>.Instance.IsAlive;
		}
	}

	private void DisplayIndicator()
	{
		// The angle is signed by Force.y: a force along Vector2Extension.left gives angle 0 and
		// angleRad = π.
		float angle = AnimAngle = Vector2.Angle(Force, Vector2Extension.left) * Mathf.Sign(Force.y);
		float magnitude = Force.magnitude;
		TestHitAngle = 180f - angle;
		float angleRad = HitAngle = (180f - angle) * Mathf.Deg2Rad;
		float distance = PrevDistance = PhysicsExtension.DistanceTraveled(Force, cachedTransform.position.y, angleRad);
		LastPosition = CameraRotator.CurrentRotation * new Vector3(distance + cachedTransform.position.x, PhysicsExtension.HeightAtX(magnitude, cachedTransform.position.y, distance, angleRad, -ArrowPhysic.Gravity));
		int pathLength = BaseSingleton<GameControl>.Instance.CurrentPath.Length;
		// Finds the path segment whose x range brackets LastPosition.x and interpolates along it:
		// minX 10, maxX 20 and lastX 14 give t = 0.4. GroundPosition, MinPos and MaxPos are only
		// drawn by OnDrawGizmos.
		for (int i = 0; i < pathLength - 1; i++)
		{
			if (BaseSingleton<GameControl>.Instance.CurrentPath[i + 1].x > LastPosition.x && BaseSingleton<GameControl>.Instance.CurrentPath[i].x < LastPosition.x)
			{
				MaxPos = BaseSingleton<GameControl>.Instance.CurrentPath[i + 1];
				MinPos = BaseSingleton<GameControl>.Instance.CurrentPath[i];
				float maxX = BaseSingleton<GameControl>.Instance.CurrentPath[i + 1].x;
				float minX = BaseSingleton<GameControl>.Instance.CurrentPath[i].x;
				float lastX = LastPosition.x;
				float t = (lastX - minX) / (maxX - minX);
				GroundPosition = Vector3.Lerp(BaseSingleton<GameControl>.Instance.CurrentPath[i], BaseSingleton<GameControl>.Instance.CurrentPath[i + 1], t);
			}
		}
		// The range is computed as if launched 6 units higher, so the line runs past the
		// ground-level distance; heights still use the real launch y, and SpawnArrow receives the
		// same AdditionalY.
		AdditionalY = 6f;
		distance = Distance = PhysicsExtension.DistanceTraveled(Force, cachedTransform.position.y + AdditionalY, angleRad);
		// IndicatorDensity + 1 points, plus one when CalculateEndPoint is set, to match the loop
		// bounds. With a density of 10, points sit at x = 0, d/10, and so on up to d.
		Line.SetVertexCount(IndicatorDensity + ((!CalculateEndPoint) ? 1 : 2));
		Vector3 previousPoint = Vector3.zero;
		for (int j = 0; j <= IndicatorDensity + (CalculateEndPoint ? 1 : 0); j++)
		{
			float pointX = distance * j / IndicatorDensity;
			float y = PhysicsExtension.HeightAtX(magnitude, cachedTransform.position.y, pointX, angleRad, -ArrowPhysic.Gravity);
			Vector3 point = CameraRotator.CurrentRotation * new Vector3(pointX + cachedTransform.position.x, y);
			RaycastHit hitInfo;
			// From the second point on, each segment is linecast on layer mask 2048, and the line
			// is cut at the first hit.
			if (j > 0 && Physics.Linecast(previousPoint, point, out hitInfo, 2048))
			{
				Line.SetPosition(j, hitInfo.point);
				Line.SetVertexCount(j + 1);
				break;
			}
			Line.SetPosition(j, point);
			previousPoint = point;
		}
		BaseSingleton<Shooter>.Instance.SetShooterState(Force, angle, false);
	}

	/// <summary>
	/// Uses the same sampling as DisplayIndicator but without the raised range or the linecast cut,
	/// and it sets the shooter pose from the given force.
	/// </summary>
	public void SetTutorialLine(Vector3 force)
	{
		TutorialLine.SetColors(TutorialLineStartColor, TutorialLineEndColor);
		TutorialLine.material.SetColor(ShaderCommon.TINT_COLOR_ID, TutorialLineStartColor);
		float angle = Vector2.Angle(force, Vector2Extension.left) * Mathf.Sign(force.y);
		BaseSingleton<Shooter>.Instance.SetShooterState(force, angle, false);
		float angleRad = (180f - angle) * Mathf.Deg2Rad;
		float distance = PhysicsExtension.DistanceTraveled(force, cachedTransform.position.y, angleRad);
		TutorialLine.SetVertexCount(IndicatorDensity + ((!CalculateEndPoint) ? 1 : 2));
		for (int i = 0; i <= IndicatorDensity + (CalculateEndPoint ? 1 : 0); i++)
		{
			float pointX = distance * i / IndicatorDensity;
			float y = PhysicsExtension.HeightAtX(force, cachedTransform.position.y, pointX, angleRad);
			Vector3 position = CameraRotator.CurrentRotation * new Vector3(pointX + cachedTransform.position.x, y);
			TutorialLine.SetPosition(i, position);
		}
	}

	public void ClearTutorialLine()
	{
		TutorialLine.SetVertexCount(0);
	}

	internal void SetValidTutorialLine()
	{
		TutorialLine.SetWidth(0.2f, 0.2f);
	}
}
/// <summary>
/// On activation the trap hides its leaves, plays its animation and grass particles; OnAnimFinished
/// starts a periodic callback that writes the callback time into the leaves' alpha.
/// </summary>
public class BaseTrapWithAnim : BaseTrap, CallbackManagement.ICallbackReceiver
{
	public const int MID_FADE_GRASS = 0;

	public CallbackManagement.JobCancellationToken FadeGrassToken;

	[HierarchyResolve(SearchType = HierarchySerachTypeEnum.Children)]
	public Collider TrapCollider;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.Contains, Pattern = "trap_grass")]
	public SpriteRenderer[] Leafs;

	[HierarchyResolve]
	public ParticleSystem Grass;

	[HierarchyResolve(FilterType = HierarchyFilterTypeEnum.Contains, Patterns = new string[] { "trap_spike", "trap_bear", "trap_cannon" }, PatternMatchType = HierarchyPatternMachTypeEnum.Any)]
	public Animation Anim;

	public bool SampleAnim;

	/// <summary>
	/// The trap schedules only one method ID, so every callback goes to FadeGrass.
	/// </summary>
	public void OnCallback(int methodID, float time)
	{
		FadeGrass(time);
	}

	public void FreeTokens()
	{
		FadeGrassToken.Cancel();
	}

	public void OnDisable()
	{
		FadeGrassToken.Cancel();
	}

	public override void EditorSetup()
	{
		base.EditorSetup();
		AnimationEventForwarder forwarder = GetComponentInChildren<AnimationEventForwarder>(true);
		if (forwarder != null)
		{
			forwarder.Target = this;
		}
	}

	protected virtual string animationName
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Samples the first frame of animationName and then disables that state, so the trap shows its
	/// starting pose without playing. animationName is supplied by subclasses.
	/// </summary>
	private void OnEnable()
	{
		if (SampleAnim)
		{
			Anim.Stop();
			Anim.Play(animationName);
			Anim[animationName].enabled = true;
			Anim[animationName].normalizedTime = 0f;
			Anim.Sample();
			Anim[animationName].enabled = false;
		}
	}

	[Button]
	public void OnActivate()
	{
		// Buffer.WHITE is a shared color field written here and in FadeGrass; alpha 0 makes the
		// leaves transparent.
		Buffer.WHITE.a = 0f;
		for (int i = 0; i < Leafs.Length; i++)
		{
			Leafs[i].color = Buffer.WHITE;
		}
		Anim.Play();
		Grass.Play(false);
	}

	public void OnAnimFinished()
	{
		FadeGrassToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FADE_GRASS, 0.5f, false, false);
	}

	[CallbackManagement.CBMethod]
	private void FadeGrass(float time)
	{
		// The time passed by the periodic callback is used directly as the leaf alpha.
		Buffer.WHITE.a = time;
		for (int i = 0; i < Leafs.Length; i++)
		{
			Leafs[i].color = Buffer.WHITE;
		}
	}
}
public class ElfNonTowerAbility : NonTowerAbility, CallbackManagement.ICallbackReceiver
{
	public const int MID_CANCEL_SLOW = 0;

	public CallbackManagement.JobCancellationToken CancelSlowToken;

	public float TimeReduction;

	public void OnCallback(int methodID, float time)
	{
		CancelSlow();
	}

	public void FreeTokens()
	{
		CancelSlowToken.Cancel();
	}

	public void OnDisable()
	{
		CancelSlowToken.Cancel();
	}

	/// <summary>
	/// The slow lasts for the duration set for the shooter of the selected setting, after which
	/// CancelSlow restores normal speed.
	/// </summary>
	public override void Activate()
	{
		base.Activate();
		Slow();
		CancelSlowToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_CANCEL_SLOW, ScriptableObjectBase<Shooters>.Instance.ShooterInfos[TinyData.Instance.SelectedSetting].Duration, true, false);
		DailyMissionManager.Consume(AchievementCategoryType.Use_Special_Ability_Slow, 1);
	}

	/// <summary>
	/// SpeedUpFactor is the inverse of the slowdown: a TimeReduction of 0.5 gives 2. The kill cam
	/// is disabled for the slow, which LateReset checks before trying headshots.
	/// </summary>
	private void Slow()
	{
		BaseSingleton<GameControl>.Instance.DisableKillCam = true;
		BaseSingleton<GameControl>.Instance.GlobalTimeScale = TimeReduction;
		BaseSingleton<GameControl>.Instance.SpeedUpFactor = 1f / TimeReduction;
		GameControl.SetTimeScale(TimeReduction);
		BaseSingleton<LuminanceEffect>.Instance.StartEffect();
	}

	[CallbackManagement.CBMethod]
	private void CancelSlow()
	{
		BaseSingleton<GameControl>.Instance.GlobalTimeScale = 1f;
		BaseSingleton<GameControl>.Instance.SpeedUpFactor = 1f;
		BaseSingleton<GameControl>.Instance.DisableKillCam = false;
		GameControl.SetTimeScale(BaseSingleton<GameControl>.Instance.GlobalTimeScale);
		BaseSingleton<LuminanceEffect>.Instance.StopEffect();
	}
}
