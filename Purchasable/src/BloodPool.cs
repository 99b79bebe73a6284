/*
 * Spawns blood from a randomly chosen pool holder only when BloodMode is on, then resets it at the
 * same position. EditorSetup precaches every holder under this transform.
 */
using System.Collections.Generic;

public class BloodPool : BaseSingleton<BloodPool>
{
    public List<BloodPoolHolder> Pool = new List<BloodPoolHolder>();

    public static void Spawn(UnityEngine.Vector3 position)
    {
        if (TinyData.Instance.BloodMode)
            BaseSingleton<BloodPool>.Instance.Pool.Random().Spawn(position).Script.Reset(position);
    }

    public override void EditorSetup()
    {
        base.EditorSetup();

        foreach (BloodPoolHolder bloodPoolHolder in Pool)
            bloodPoolHolder.Precache(transform);
    }
}
