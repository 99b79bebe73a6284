/*
 * Arrow fired at the shooter's target. Shoot solves a ballistic arc, samples it into Points and
 * registers a per-frame callback. Each update moves the arrow along the sampled curve by scaled
 * elapsed time and turns it along its motion. When the curve ends, or the arrow enters a trigger,
 * Deactivate stops updates, fades the trail and prepares the despawn.
 */
using UnityEngine;
using PoolManagement;
using CallbackManagement;

public class GoblinArcherArrow : BaseArrow, ICallbackReceiver {

	public float MissRange;
	public float FlightTime;
	public float AdditionalSpeed;
	public int Damage;

	private Vector3 startPosition;
	private Vector3 endPosition;
	private Vector3 directionVector;

	private Vector3 startPositionProjected;
	private Vector3 endPositionProjected;
	private Vector3 endPositionProjectedNormalized;
	private float rotationAngle;

	public static Vector3 RotationBase = Vector3.left;

	protected Quaternion normalizingQuaternion;
	private Quaternion inverseQuaternion;

	private Vector3 velocity;

	private PhysicsExtension.AngleResult angleResult;

	private float timeOfFlight;

	private float timeOfFlightDenominator;

	public const int Precision = 50;

	/// <summary>
	/// Holds Precision + 1 = 51 samples, so both t = 0 and the end of flight are included.
	/// </summary>
	private Vector3[] Points = new Vector3[Precision + 1];

	private float currentTime;

	private float currentTimeNormalized;

	public static void Spawn (Vector3 position) {
		ObjectPool.Spawn <GoblinArcherArrow>("Arrow_GoblinArcher", position).Shoot();
	}
	
	private Vector3 previousPosition;
	protected Vector3 currentPosition;
	protected Vector3 currentDirection;
	protected float currentAngle;

	public virtual void CalculateRotation () {
		currentDirection = cachedTransform.position - previousPosition;
		currentAngle = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
		SetRotation();
	}

	protected virtual void SetRotation () {
		cachedTransform.rotation = Quaternion.Euler(new Vector3(0, 360 - normalizingQuaternion.eulerAngles.y, Quaternion.AngleAxis(currentAngle, normalizingQuaternion * Vector3.forward).eulerAngles.z));
	}

	public float GetRandom {
		get {
			// Uniform offset in [-MissRange, MissRange] added to the target height, so an arrow
			// can land above or below the target.
			return Random.Range(-MissRange, MissRange);
		}
	}

	public void Shoot () {
		startPosition = cachedTransform.position;
		endPosition = Shooter.Instance.Target.position;
		endPosition.y += GetRandom;

		directionVector.x = startPosition.x;
		directionVector.z = startPosition.z;

		// Measures the start point's horizontal direction against Vector3.left and signs it by the
		// side of z. Rotating by this angle about y lets the following 2D math use only the x and
		// y of the rotated points.
		rotationAngle = Vector3.Angle(directionVector, RotationBase) * (startPosition.z < 0 ? 1 : -1);
		
		normalizingQuaternion = Quaternion.Euler(new Vector3(0, rotationAngle, 0));
		inverseQuaternion = Quaternion.Inverse(normalizingQuaternion);
		
		startPositionProjected = normalizingQuaternion * startPosition;
		endPositionProjected = normalizingQuaternion * endPosition;

		endPositionProjectedNormalized = endPositionProjected - startPositionProjected;

		velocity.x = endPositionProjectedNormalized.x / FlightTime;
		// Vertical launch speed that covers the height change dy in FlightTime T against gravity
		// g: vy = (dy + g·T²/2) / T. For example, dx 20, dy 0, T 2 and g 9.81 give vx 10 and vy
		// 9.81.
		velocity.y = (endPositionProjectedNormalized.y + 0.5f * -Physics.gravity.y * FlightTime * FlightTime) / FlightTime;

		angleResult = velocity.AngleToHitCoordinate(endPositionProjectedNormalized.x, endPositionProjectedNormalized.y);

		timeOfFlight = velocity.TimeOfFlight(endPositionProjectedNormalized.y, angleResult.AngleHigherRadian);
		
		timeOfFlightDenominator = 1f / timeOfFlight;
		
		for(int i = 0; i <= Precision; ++i) {
			float percent = i / (float)Precision;
			currentTime = timeOfFlight * percent;
			// Each sample uses the higher launch angle in the rotated plane, is offset by the
			// projected start and is then rotated back into world space.
			Points[i] = inverseQuaternion * (velocity.PositionAtTimeDelta(Vector2.zero, angleResult.AngleHigherRadian, currentTime).ToVector3() + startPositionProjected);
		}
		
		currentTime = 0f;
		currentTimeNormalized = 0f;
		currentPosition = Vector3.zero;

		OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE, false, false);
	}
	public const int MID_ON_UPDATE = 4;

	public JobCancellationToken OnUpdateToken;

	[CBMethod]
	private void OnUpdate (float deltaTime) {
		if(currentTimeNormalized < 1f) {
			previousPosition = currentPosition;

			currentTimeNormalized = currentTime * timeOfFlightDenominator;
			currentPosition = TerrainInfo.Interpolation(Points, currentTimeNormalized);
			
			cachedTransform.position = currentPosition;
			// Time advances by the frame time scaled by the game speed-up and AdditionalSpeed, so
			// the flight can take less real time than timeOfFlight.
			currentTime += deltaTime * GameControl.Instance.SpeedUpFactor * AdditionalSpeed;
			CalculateRotation();
		} else {
			Deactivate();
		}
	}

	protected virtual string KillerName {
		get {
			return "GoblinArcher";
		}
	}

	public void OnTriggerEnter (Collider collider) {
		if(IsActive) {
			// The arrow snaps to the collider's bounds and is parented to it, so it stays stuck in
			// what it hit. The shooter takes damage only when that object has a HitEvent.
			cachedTransform.position = collider.ClosestPointOnBounds(cachedTransform.position);
			cachedTransform.parent = collider.transform;
			if(collider.GetComponent<HitEvent>() != null) {
				Shooter.Instance.OnHit(Damage, KillerName);
			}
			OnShooterHit();
		}
	}

	public virtual void OnShooterHit () {
		Deactivate();
	}

	public virtual void Deactivate () {
		OnUpdateToken.Cancel();
		IsActive = false;
		Trail.enabled = false;
		FadeOutTrail();
		PrepareDespawn();
	}

	public override void Reset () {
		InitializeBaseComponents();
	}

    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);
        if (methodID == MID_ON_UPDATE)
        {
            OnUpdate(time);
        }
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        OnUpdateToken.Cancel();
    }
    public void FreeTokensGoblinArcherArrow()
    {

        OnUpdateToken.Cancel();
    }
}
