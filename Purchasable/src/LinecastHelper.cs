using UnityEngine;

namespace RalroRoPathMath
{
    public static class LinecastHelper
    {
        public struct LinecastClosest3DResult
        {
            public bool DidHit;
            public RaycastHit ClosestHit;
        }

        /// <summary>
        /// Casts the two lines start1->end1 and start2->end2 (the bottom and top edge of a moving
        /// box) against layerMask and keeps the hit nearest to its line's start.
        /// </summary>
        public static bool LinecastClosest3D(Vector3 start1, Vector3 end1, Vector3 start2, Vector3 end2, int layerMask, ref LinecastClosest3DResult result)
        {
            result.DidHit = false;
            RaycastHit hit;
            if (Physics.Linecast(start1, end1, out hit, layerMask))
            {
                result.DidHit = true;
                result.ClosestHit = hit;
            }
            if (Physics.Linecast(start2, end2, out hit, layerMask) && (!result.DidHit || hit.distance < result.ClosestHit.distance))
            {
                result.DidHit = true;
                result.ClosestHit = hit;
            }
            return result.DidHit;
        }
    }
}
