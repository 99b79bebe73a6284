/*
 * Moves ControlObject along a Catmull-Rom spline through the points in array. The component
 * disables itself in Awake. StartMove resets t and re-enables it. Each frame, Update places the
 * object on the curve and advances t by frame time; once t exceeds 1, it snaps the object to the
 * last point and stops. SplinePointGenerator pads a path with one mirrored point at each end, so
 * the curve passes through every original point.
 */
using UnityEngine;

public class TerrainInfo : MonoBehaviour
{
    public int              SelectedOption;
    public int              SelectedLevel;
    public HitEffectTypeEnum HitEffect;
    [System.NonSerialized]
    public Vector3[]        array;
    public MeshFilter       Path1Mesh;
    public MeshFilter       Path2Mesh;
    public MeshFilter       Path3Mesh;
    public MeshFilter       Path4Mesh;
    public MeshFilter       Path5Mesh;
    public GameObject       ControlObject;

    private float           t;
    /// <summary>
    /// A static scratch vector shared by every Interpolation call; callers get a copy, because
    /// Vector3 is a struct.
    /// </summary>
    private static Vector3  result;

    public void Awake()
    {
        // Update runs only while enabled, so the object stays still until StartMove.
        enabled = false;
    }

    public void StartMove()
    {
        t = 0;
        enabled = true;
    }

    public void Update()
    {
        ControlObject.transform.position = Interpolation(array, t);
        // t advances in seconds, so the whole path takes about one second, however many points it
        // has.
        t += Time.deltaTime;
        // Once t passes 1 the object is placed on the final point before the move stops.
        if (t > 1)
        {
            ControlObject.transform.position = Interpolation(array, 1f);
            enabled = false;
        }
    }

    /// <summary>
    /// For path (A, B, C) the result is [2A−B, A, B, C, 2C−B]: the first and last points are
    /// reflected outward.
    /// </summary>
    public static Vector3[] SplinePointGenerator(Vector3[] path)
    {
        Vector3[] points;
        var padding = 2;
        points = new Vector3[path.Length + padding];
        System.Array.Copy(path, 0, points, 1, path.Length);
        points[0] = points[1] + (points[1] - points[2]);
        points[points.Length - 1] = points[points.Length - 2] + (points[points.Length - 2] - points[points.Length - 3]);
        return points;
    }

    /// <summary>
    /// end is the number of spans. With 5 padded points, end = 2; t = 0.75 gives tt = 1.5, index 1
    /// and eT 0.5, which lies between points[2] and points[3]. At t = 1, index is clamped to 1 and
    /// eT becomes 1, which lands exactly on points[3].
    /// </summary>
    public static Vector3 Interpolation(Vector3[] points, float t)
    {
        var end = points.Length - 3;
        var tt = t * end;
        var index = Mathf.Min(Mathf.FloorToInt(tt), end - 1);
        var eT = tt - index;
        var vectorBefore = points[index];
        var vectorStart = points[index + 1];
        var vectorEnd = points[index + 2];
        var vectorAfter = points[index + 3];
        // The uniform Catmull-Rom polynomial on each axis gives vectorStart at eT = 0 and
        // vectorEnd at eT = 1.
        result.x = 0.5f * ((-vectorBefore.x + 3f * vectorStart.x - 3f * vectorEnd.x + vectorAfter.x) * (eT * eT * eT) + (2f * vectorBefore.x - 5f * vectorStart.x + 4f * vectorEnd.x - vectorAfter.x) * (eT * eT) + (-vectorBefore.x + vectorEnd.x) * eT + 2f * vectorStart.x);
        result.y = 0.5f * ((-vectorBefore.y + 3f * vectorStart.y - 3f * vectorEnd.y + vectorAfter.y) * (eT * eT * eT) + (2f * vectorBefore.y - 5f * vectorStart.y + 4f * vectorEnd.y - vectorAfter.y) * (eT * eT) + (-vectorBefore.y + vectorEnd.y) * eT + 2f * vectorStart.y);
        result.z = 0.5f * ((-vectorBefore.z + 3f * vectorStart.z - 3f * vectorEnd.z + vectorAfter.z) * (eT * eT * eT) + (2f * vectorBefore.z - 5f * vectorStart.z + 4f * vectorEnd.z - vectorAfter.z) * (eT * eT) + (-vectorBefore.z + vectorEnd.z) * eT + 2f * vectorStart.z);
        return result;
    }
}
