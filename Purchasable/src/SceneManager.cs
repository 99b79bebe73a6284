using UnityEngine;

/// <summary>
/// The game's per-level scene root (not UnityEngine.SceneManagement.SceneManager): which path set
/// of Paths this scene uses, the camera position for each of the five paths, the setting's tower
/// and special abilities, the tower destruction and the ground hit effects.
/// </summary>
public class SceneManager : BaseSingleton<SceneManager>
{
    public int PathIndexToUse;
    public Vector3[] CameraPositions = new Vector3[5];
    public TowerAbility TowerAbility;
    public NonTowerAbility NonTowerAbility;
    public TowerDestroy TowerDestroy;
    public HitManager HitManager = new HitManager();
}
