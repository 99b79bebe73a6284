/*
 * A serializable asset that holds pathways per level; GetPathList gathers the five paths of one
 * level into a jagged array.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Paths : ScriptableObjectBase<Paths>
{
    public List<LevelPathways> LevelPathwayses = new List<LevelPathways>();

    public static Vector3[][] GetPathList(int index)
    {
        // The array always has five slots, and an index outside LevelPathwayses throws.
        var pathList = new Vector3[5][];
        pathList[0] = Instance.LevelPathwayses[index].Path1;
        pathList[1] = Instance.LevelPathwayses[index].Path2;
        pathList[2] = Instance.LevelPathwayses[index].Path3;
        pathList[3] = Instance.LevelPathwayses[index].Path4;
        pathList[4] = Instance.LevelPathwayses[index].Path5;
        return pathList;
    }
}
