/*
 * 2D raycast helpers that cast in two directions and report which hit to use. Each fills a
 * Raycast2DInfo: Hit holds the chosen hit, DidHit says whether anything was hit, and FirstHit says
 * whether the first direction hit. The priority casts set Physics2D.queriesHitTriggers to
 * hitTrigger and restore the earlier value before returning. RaycastClosest leaves that setting as
 * it is.
 */
using UnityEngine;

public static class Raycast2DHelper
{
    public struct Raycast2DInfo
    {
        public RaycastHit2D Hit;
        public bool DidHit;
        public bool FirstHit;

        public override string ToString()
        {
            return "Didhit: " + DidHit + " it was the first? " + FirstHit + " Info: " + Hit.collider.name + " " + Hit.point;
        }
    }

    /// <summary>
    /// Cast a ray downwards first, then upwards
    /// </summary>
    public static Raycast2DInfo RaycastPriority(Vector3 position, float distance, int layerMask, bool hitTrigger = true)
    {
        return RaycastPriority(position, Vector2Extension.down, Vector2.up, distance, layerMask, hitTrigger);
    }

    /// <summary>
    /// Cast a ray, prioritized by First direction
    /// </summary>
    public static Raycast2DInfo RaycastPriority(Vector3 position, Vector2 firstDirection, Vector2 secondDirection, float distance, int layerMask, bool hitTrigger = true)
    {
        Raycast2DInfo result = new Raycast2DInfo();

        // The global trigger setting is saved here so the caller's value comes back once both
        // casts are done.
        bool tempTrigger = Physics2D.queriesHitTriggers;
        Physics2D.queriesHitTriggers = hitTrigger;

        var firstRay = Physics2D.Raycast(position, firstDirection, distance, layerMask);
        var secondRay = Physics2D.Raycast(position, secondDirection, distance, layerMask);

        // Both rays are always cast. A first-direction hit wins; otherwise Hit holds the second
        // ray's result, which is empty when neither ray hit.
        result.Hit = firstRay.collider != null ? firstRay : secondRay;
        result.FirstHit = firstRay.collider != null;
        result.DidHit = firstRay.collider != null || secondRay.collider != null;

        Physics2D.queriesHitTriggers = tempTrigger;

        return result;
    }

    /// <summary>
    /// Cast a ray, prioritized by direction input arrays(commutative)
    /// </summary>
    public static Raycast2DInfo RaycastPriority(Vector3 positionA, Vector3 positionB, Vector2 firstDirection, Vector2 secondDirection, float distance, int layerMask, bool hitTrigger = true, bool calcMin = false)
    {
        Raycast2DInfo result = new Raycast2DInfo();

        bool tempTrigger = Physics2D.queriesHitTriggers;
        Physics2D.queriesHitTriggers = hitTrigger;

        var hitAFirst = Physics2D.Raycast(positionA, firstDirection, distance, layerMask);
        var hitASecond = Physics2D.Raycast(positionA, secondDirection, distance, layerMask);
        var hitBFirst = Physics2D.Raycast(positionB, firstDirection, distance, layerMask);
        var hitBSecond = Physics2D.Raycast(positionB, secondDirection, distance, layerMask);

        // DidHit starts true and is cleared only when none of the four rays hit.
        result.DidHit = true;
        // When both origins hit, the pairs are tried in this order: A-first with B-first, A-first
        // with B-second, A-second with B-first, then both second. The result keeps A's hit data
        // but moves its point to the midpoint of the two points. With calcMin, y becomes the lower
        // of the two: hits at y 2 and 4 give y 3, or y 2 with calcMin.
        if (hitAFirst.collider != null && hitBFirst.collider != null)
        {
            result.Hit = hitAFirst;
            result.Hit.point = Vector3.Lerp(hitAFirst.point, hitBFirst.point, .5f);
            if (calcMin) result.Hit.point = result.Hit.point.SetY(hitAFirst.point.y < hitBFirst.point.y ? hitAFirst.point.y : hitBFirst.point.y);
        }
        else if (hitAFirst.collider != null && hitBSecond.collider != null)
        {
            result.Hit = hitAFirst;
            result.Hit.point = Vector3.Lerp(hitAFirst.point, hitBSecond.point, .5f);
            if (calcMin) result.Hit.point = result.Hit.point.SetY(hitAFirst.point.y < hitBSecond.point.y ? hitAFirst.point.y : hitBSecond.point.y);
        }
        else if (hitASecond.collider != null && hitBFirst.collider != null)
        {
            result.Hit = hitASecond;
            result.Hit.point = Vector3.Lerp(hitASecond.point, hitBFirst.point, .5f);
            if (calcMin) result.Hit.point = result.Hit.point.SetY(hitASecond.point.y < hitBFirst.point.y ? hitASecond.point.y : hitBFirst.point.y);
        }
        else if (hitASecond.collider != null && hitBSecond.collider != null)
        {
            result.Hit = hitASecond;
            result.Hit.point = Vector3.Lerp(hitASecond.point, hitBSecond.point, .5f);
            if (calcMin) result.Hit.point = result.Hit.point.SetY(hitASecond.point.y < hitBSecond.point.y ? hitASecond.point.y : hitBSecond.point.y);
        }
        else if (hitAFirst.collider != null)
        {
            // When only one origin hit, the rays are checked in the order A-first, B-first,
            // A-second, B-second, and the point is kept as cast.
            result.Hit = hitAFirst;
        }
        else if (hitBFirst.collider != null)
        {
            result.Hit = hitBFirst;
        }
        else if (hitASecond.collider != null)
        {
            result.Hit = hitASecond;
        }
        else if (hitBSecond.collider != null)
        {
            result.Hit = hitBSecond;
        }
        else
        {
            result.DidHit = false;
        }

        Physics2D.queriesHitTriggers = tempTrigger;

        return result;
    }

    /// <summary>
    /// Cast a ray, if both will hit, return the closer one
    /// </summary>
    public static Raycast2DInfo RaycastClosest(Vector3 position, Vector2 firstDirection, Vector2 secondDirection, float distance, int layerMask)
    {
        // The origin is raised one unit on y before casting. Both the casts and the distance
        // comparison use the raised point.
        position.y++;

        Raycast2DInfo result = new Raycast2DInfo();

        RaycastHit2D firstHit = Physics2D.Raycast(position, firstDirection, distance, layerMask);
        RaycastHit2D secondHit = Physics2D.Raycast(position, secondDirection, distance, layerMask);
        if (firstHit.collider != null && secondHit.collider != null)
        {
            // The nearer hit wins; on equal distance the second-direction hit is taken.
            result.Hit = Vector2.Distance(position, firstHit.point) < Vector2.Distance(position, secondHit.point) ? firstHit : secondHit;
        }
        else
        {
            result.Hit = firstHit.collider != null ? firstHit : secondHit;
        }
        result.DidHit = firstHit.collider != null || secondHit.collider != null;

        return result;
    }
}
