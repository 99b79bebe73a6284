/*
 * Precomputes an arrow's ballistic path as 101 samples and tests it against an enemy's sampled
 * motion. Setup derives the launch angle and flight time from the force, then fills Times, Points
 * and Angles, plus a center and two rotated extent boxes for each sample. WillHitEnemy compares
 * those samples with enemy positions at the same times. Setup must run before WillHitEnemy or
 * LastPoint, because it allocates the arrays on first use and reuses them afterwards.
 * CalculateLastPoint returns only the landing point, with no arrays and no rotation.
 */
using System.Linq;
using UnityEngine;

public class ArrowPhysic
{
	public const int Precision = 100;

	private bool isInitialized;

	public float InitialAngle;

	public float TimeOfFlight;

	public float TimeOfFlightDenominator;

	/// <summary>
	/// Holds Precision + 3 points: sample i sits at index i + 1, and slots 0 and Precision + 2 are
	/// straight-line extensions one step past each end.
	/// </summary>
	public Vector3[] Points;

	public float[] Times;

	public float[] Angles;

	public Vector3[] Center;

	/// <summary>
	/// Min/Max pair each sample's center with minus and plus the first rotated extent; Min2/Max2 do
	/// the same with the second extent.
	/// </summary>
	public Vector3[] AABBMin;

	public Vector3[] AABBMin2;

	public Vector3[] AABBMax;

	public Vector3[] AABBMax2;

	/// <summary>
	/// Shared by every instance; WillHitEnemy reads it right after asking the enemy to sample its
	/// positions at Times.
	/// </summary>
	public static Vector3[] TargetPositions = new Vector3[Precision + 1];

	/// <summary>
	/// Read once from the physics settings, so it is negative when gravity points down; the
	/// flight-time call takes it negated.
	/// </summary>
	public static float Gravity = Physics.gravity.y;

	private static Vector3 tempVector;

	private static Vector2 tempVector2d;

	private static readonly Vector3 forward = Vector3.forward;

	public Vector3 LastPoint
	{
		get
		{
			// Returns the extrapolated padding slot beyond the last sample, not the final sample
			// itself.
			return Points.LastOrDefault();
		}
	}

	public Vector3 CalculateLastPoint(Vector3 startPosition, float additionalY, Vector3 force, Quaternion currentRotation, Vector3 extentBottomRight, Vector3 extentTopRight, Vector3 colCenter)
	{
		// Converts force to a launch angle in radians: force (1,0) gives 0, (0,1) gives π/2, and
		// (0,-1) gives 180 + 90 = 270°.
		InitialAngle = (180f - Vector2.Angle(force, Vector2Extension.left) * Mathf.Sign(force.y)) * ((float)System.Math.PI / 180f);
		float magnitude = force.magnitude;
		Vector3 v = startPosition;
		v.y += additionalY;
		TimeOfFlight = PhysicsExtension.TimeOfFlight(magnitude, v.y, InitialAngle, -Gravity);
		// The result is written into the shared static tempVector and returned as a Vector3 copy.
		PhysicsExtension.PositionAtTimeDelta3DNonAlloc(magnitude, v, InitialAngle, TimeOfFlight, Gravity, ref tempVector);
		return tempVector;
	}

	public void Setup(Vector3 startPosition, float additionalY, Vector3 force, Quaternion currentRotation, Vector3 extentBottomRight, Vector3 extentTopRight, Vector3 colCenter)
	{
		InitialAngle = (180f - Vector2.Angle(force, Vector2Extension.left) * Mathf.Sign(force.y)) * ((float)System.Math.PI / 180f);
		float magnitude = force.magnitude;
		Vector3 v = startPosition;
		v.y += additionalY;
		TimeOfFlight = PhysicsExtension.TimeOfFlight(magnitude, v.y, InitialAngle, -Gravity);
		// Reciprocal of the flight time, e.g. 0.5 for a 2-second flight.
		TimeOfFlightDenominator = 1f / TimeOfFlight;
		// The arrays are allocated only once; later calls overwrite them, and since Precision is
		// constant their sizes never change.
		if (!isInitialized)
		{
			Times = new float[Precision + 1];
			Angles = new float[Precision + 1];
			Center = new Vector3[Precision + 1];
			AABBMin = new Vector3[Precision + 1];
			AABBMin2 = new Vector3[Precision + 1];
			AABBMax = new Vector3[Precision + 1];
			AABBMax2 = new Vector3[Precision + 1];
			Points = new Vector3[Precision + 3];
		}
		for (int i = 0; i <= Precision; i++)
		{
			// For i = 25, t is 0.25, a quarter of the flight time.
			float t = i / 100f;
			Times[i] = TimeOfFlight * t;
			PhysicsExtension.PositionAtTimeDelta3DNonAlloc(magnitude, v, InitialAngle, Times[i], Gravity, ref tempVector);
			// Each position is rotated to the shooter's heading and then lowered by additionalY,
			// undoing the lift used for the flight-time calculation.
			Points[i + 1] = currentRotation * tempVector;
			Points[i + 1].y -= additionalY;
			PhysicsExtension.DirectionAtXNonAlloc(magnitude, tempVector.x, InitialAngle, -Gravity, ref tempVector2d);
			Angles[i] = Mathf.Atan2(tempVector2d.y, tempVector2d.x) * 57.29578f;
		}
		// Mirrors the second sample through the first: samples at x = 1 and x = 2 give a padding
		// point at x = 0.
		Points[0] = Points[1] + (Points[1] - Points[2]);
		Points[Precision + 2] = Points[Precision + 1] + (Points[Precision + 1] - Points[Precision]);
		for (int j = 0; j <= Precision; j++)
		{
			tempVector.x = 0f;
			tempVector.y = currentRotation.eulerAngles.y;
			// Each box takes its yaw from the shooter's rotation and its roll from the path's
			// tangent angle, so the boxes tilt along the arc.
			tempVector.z = Quaternion.AngleAxis(Angles[j], forward).eulerAngles.z;
			Quaternion q = Quaternion.Euler(tempVector);
			Vector3 v2 = q * extentBottomRight;
			Vector3 v3 = q * extentTopRight;
			Vector3 v4 = q * colCenter;
			Vector3 vector = Points[j + 1];
			Center[j].x = vector.x + v4.x;
			Center[j].y = vector.y + v4.y;
			Center[j].z = vector.z + v4.z;
			AABBMin[j].x = vector.x + v4.x - v2.x;
			AABBMin[j].y = vector.y + v4.y - v2.y;
			AABBMin[j].z = vector.z + v4.z - v2.z;
			AABBMin2[j].x = vector.x + v4.x - v3.x;
			AABBMin2[j].y = vector.y + v4.y - v3.y;
			AABBMin2[j].z = vector.z + v4.z - v3.z;
			AABBMax[j].x = vector.x + v4.x + v2.x;
			AABBMax[j].y = vector.y + v4.y + v2.y;
			AABBMax[j].z = vector.z + v4.z + v2.z;
			AABBMax2[j].x = vector.x + v4.x + v3.x;
			AABBMax2[j].y = vector.y + v4.y + v3.y;
			AABBMax2[j].z = vector.z + v4.z + v3.z;
		}
		isInitialized = true;
	}

	public bool WillHitEnemy(BaseEnemy enemy, HitTypeEnum where = HitTypeEnum.Body)
	{
		Vector3 vector = enemy.ColliderModifier(where);
		float num = enemy.ColliderRadius(where);
		bool flag = false;
		enemy.PositionsSampledAtTimeDelta(Times, where);
		for (int i = 0; i <= Precision && !flag; i++)
		{
			Vector3 vector2 = TargetPositions[i];
			// Cheap x-distance rejection, 1.2 units, before the rotated-box and circle tests run.
			// Sample i is Points[i + 1], because Points is offset by the padding slot.
			if (!(Mathf.Abs(vector2.x - Points[i + 1].x) > 1.2f))
			{
				// Tests both the rotated box and the plain min/max box against a circle shrunk to
				// 90% of the radius, so 0.5 becomes 0.45; either test counts as a hit, and the
				// loop stops at the first one.
				bool flag2 = PhysicsExtension.RectCircleIntersection(Center[i], AABBMin[i], AABBMin2[i], AABBMax[i], AABBMax2[i], vector2 + vector, num * 0.9f);
				bool flag3 = PhysicsExtension.AABBCircleIntersection(AABBMin[i], AABBMax[i], vector2 + vector, num * 0.9f);
				flag |= flag2;
				flag |= flag3;
			}
		}
		return flag;
	}
}
