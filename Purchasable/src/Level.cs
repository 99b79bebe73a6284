using System;
using System.Collections.Generic;

/// <summary>
/// One day of the story: the tutorials around it, the spawn pattern and its rewards. Read from
/// LevelSettings and cloned by GameControl, because the pattern is changed while playing.
/// </summary>
[Serializable]
public class Level
{
    /// <summary>
    /// Tutorial id started before the level (0: none). Tutorial 1 also plays the intro.
    /// </summary>
    public int PreTutorial;
    /// <summary>
    /// Tutorial id shown on the victory screen after the level (0: none).
    /// </summary>
    public int PostTutorial;
    public LevelGeneratorPattern Pattern = new LevelGeneratorPattern();
    /// <summary>
    /// Paid on the first win only (TinyData.Win).
    /// </summary>
    public LevelReward FinishReward = new LevelReward();
    /// <summary>
    /// One reward per star.
    /// </summary>
    public LevelReward[] StarRewards = { new LevelReward(), new LevelReward(), new LevelReward() };

    public Level DeepClone()
    {
        Level clone = (Level)MemberwiseClone();
        clone.Pattern = ClonePattern(Pattern);
        clone.FinishReward = FinishReward.Clone();
        clone.StarRewards = new LevelReward[StarRewards.Length];
        for (int i = 0; i < clone.StarRewards.Length; i++)
        {
            clone.StarRewards[i] = StarRewards[i].Clone();
        }
        return clone;
    }

    static LevelGeneratorPattern ClonePattern(LevelGeneratorPattern source)
    {
        return new LevelGeneratorPattern
        {
            Name = source.Name,
            GUID = source.GUID,
            SimultaniousEnemiesOnScreen = source.SimultaniousEnemiesOnScreen,
            MinDelay = source.MinDelay,
            MaxDelay = source.MaxDelay,
            PathDistribution = (int[])source.PathDistribution.Clone(),
            EnemiesDistribution = new List<int>(source.EnemiesDistribution),
            FirstEnemy = source.FirstEnemy,
            LastEnemy = source.LastEnemy,
        };
    }
}
