using System;
using UnityEngine;

/// <summary>
/// Which impact effect a ground hit shows in this scene (SceneManager.HitManager): the first zone
/// that holds the point and belongs to the arrow's path (or to every path, PathIndex -1) decides;
/// otherwise the scene's ground effect.
/// </summary>
[Serializable]
public class HitManager
{
    [Serializable]
    public class HitZone
    {
        public int PathIndex = -1;
        public Bounds Area;
        public HitEffectTypeEnum Effect;
    }

    public HitEffectTypeEnum DefaultEffect;
    public HitZone[] Zones = new HitZone[0];

    public HitEffectTypeEnum EffectFromPoint(Vector3 point, int pathIndex)
    {
        if (Zones != null)
        {
            for (int i = 0; i < Zones.Length; i++)
            {
                HitZone zone = Zones[i];
                if (zone != null && (zone.PathIndex < 0 || zone.PathIndex == pathIndex) && zone.Area.Contains(point))
                {
                    return zone.Effect;
                }
            }
        }
        return DefaultEffect;
    }
}
