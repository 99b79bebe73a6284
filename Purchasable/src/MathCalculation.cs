/*
 * Draws editor gizmo lines between A and B and between their rotated copies, then fills four lists
 * with direction angles. Each OnDrawGizmos pass inverts a rotation for each point, taken from the
 * point itself or from RotationTransform when that is set. It then moves AProjected and BProjected
 * to the rotated positions and recomputes every list.
 */
using Heroes.Utility;
using System.Collections.Generic;
using UnityEngine;


public class MathCalculation : MonoBehaviour
{
    public Transform A;
    public Transform B;
    public Transform C;

    public Transform AProjected;
    public Transform BProjected;
    public Transform CProjected;
    
    public List<float> AToBAngles;
    public List<float> AToBProjectedAngles;

    public List<float> BToAAngles;
    public List<float> BToAProjectedAngles;

    public Color AColor;
    public Color BColor;

    public Quaternion ARotationInverse;
    public Quaternion BRotationInverse;

    public Transform RotationTransform;

    public void OnDrawGizmos()
    {
        // Only A and B are checked; AProjected, BProjected and the four lists are used as
        // assigned.
        if (A == null || B == null)
            return;

        if(RotationTransform == null)
        {
            ARotationInverse = Quaternion.Inverse(A.rotation);
            BRotationInverse = Quaternion.Inverse(B.rotation);
        }
        else
        {
            ARotationInverse = Quaternion.Inverse(RotationTransform.rotation);
            BRotationInverse = Quaternion.Inverse(RotationTransform.rotation);
        }

        // Multiplying by the inverse rotation turns the world position about the world origin, not
        // about the point itself.
        AProjected.position = ARotationInverse * A.position;
        BProjected.position = BRotationInverse * B.position;
        Gizmos.DrawLine(A.position, B.position);
        Gizmos.DrawLine(AProjected.position, BProjected.position);
        CalculateAngles();
    }

    private void CalculateAngles()
    {
        // Clearing first leaves each list with exactly six values after a pass.
        AToBAngles.Clear();
        AToBProjectedAngles.Clear();

        BToAAngles.Clear();
        BToAProjectedAngles.Clear();

        CalculateAngle(AToBAngles, A.transform.position, B.transform.position);
        CalculateAngle(AToBProjectedAngles, AProjected.transform.position, BProjected.transform.position);

        // Reversing start and end negates the vector, so each angle differs by 180 degrees from
        // its A-to-B counterpart unless both components are zero.
        CalculateAngle(BToAAngles, B.transform.position, A.transform.position);
        CalculateAngle(BToAProjectedAngles, BProjected.transform.position, AProjected.transform.position);
    }

    /// <summary>
    /// Adds, in degrees, the atan2 of each ordered axis pair of start minus end: xy, xz, yx, yz,
    /// zx, zy. For a difference of (1, 1, 0) that gives 45, 90, 45, 90, 0, 0.
    /// </summary>
    public void CalculateAngle(List<float> storage, Vector3 start, Vector3 end)
    {
        Vector3 _vector_buff = start - end;
        storage.Add(Mathf.Atan2(_vector_buff.x, _vector_buff.y) * Mathf.Rad2Deg);
        storage.Add(Mathf.Atan2(_vector_buff.x, _vector_buff.z) * Mathf.Rad2Deg);
        storage.Add(Mathf.Atan2(_vector_buff.y, _vector_buff.x) * Mathf.Rad2Deg);
        storage.Add(Mathf.Atan2(_vector_buff.y, _vector_buff.z) * Mathf.Rad2Deg);
        storage.Add(Mathf.Atan2(_vector_buff.z, _vector_buff.x) * Mathf.Rad2Deg);
        storage.Add(Mathf.Atan2(_vector_buff.z, _vector_buff.y) * Mathf.Rad2Deg);
    }
}
