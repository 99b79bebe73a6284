/*
 * 3D closest-hit cast using Physics.Raycast with the current trigger setting. It returns a default
 * RaycastInfo with DidHit false when neither ray hits. Otherwise it keeps the nearer hit, taking
 * the second on equal distance. FirstHit records whether the first direction hit at all, even when
 * the second hit was nearer and is the one kept.
 */
using UnityEngine;

public static class RaycastHelper
{
    public struct RaycastInfo
    {
        public RaycastHit Hit;
        public bool DidHit;
        public bool FirstHit;

        public override string ToString()
        {
            return "Didhit: " + DidHit + " it was the first? " + FirstHit + " Info: " + Hit.collider.name + " " + Hit.point;
        }
    }


    public static RaycastInfo RaycastClosest(Vector3 position, Vector3 firstDirection, Vector3 secondDirection, float distance, int layerMask)
    {
        RaycastInfo result = new RaycastInfo();

        RaycastHit firstHit;
        RaycastHit secondHit;

        bool firstResult = Physics.Raycast(position, firstDirection, out firstHit, distance, layerMask);
        bool secondResult = Physics.Raycast(position, secondDirection, out secondHit, distance, layerMask);

        if (!firstResult && !secondResult) return result;

        if (firstResult && secondResult)
        {
            result.Hit = Vector3.Distance(position, firstHit.point) < Vector3.Distance(position, secondHit.point) ? firstHit : secondHit;
        }
        else
        {
            result.Hit = firstResult ? firstHit : secondHit;
        }
        result.DidHit = true;
        result.FirstHit = firstResult;

        return result;
    }
}
