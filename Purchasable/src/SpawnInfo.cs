/// <summary>
/// One planned spawn of a level: which enemy, on which path, and the accumulated delay in seconds
/// from the start of the wave (filled by LevelGeneratorPattern.Generate).
/// </summary>
public class SpawnInfo
{
    public int EnemyID;
    public int PathID;
    public float Delay;
}
