/*
 * Holds the state of one placed trap. Reset stores the scene data and reads the recharge duration
 * from the trap database, picking the value for the player's first-property upgrade level.
 * OnTrapped is an empty hook for subclasses.
 */
using UnityEngine;

public class BaseTrap : BaseBehaviour, ITraps
{
    protected bool          IsActive;
    protected TrapSceneData SceneData;
    protected float         RechargeDuration;

    protected virtual int   TrapSettingID   { get { return 0; } }

    public void Reset(TrapSceneData sceneData)
    {
        SceneData = sceneData;

        var tinyData    = TinyData.Instance;
        var trapData    = Loader<TrapDatabase>.Instance.Traps[SceneData.ID];
        var upgradeData = tinyData.TrapUpgrades[SceneData.ID];

        // The upgrade level indexes PropertyValue1, so it must stay below that array's length.
        RechargeDuration      = trapData.PropertyValue1[upgradeData.PropertyLevel1];
    }

    public virtual void OnTrapped(BaseEnemy enemy)
    {
    }
}
