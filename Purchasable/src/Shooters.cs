/*
 * Data asset holding per-shooter HP values, colors, and tar and shooter AbilityInfo arrays.
 */
using UnityEngine;

public class Shooters : ScriptableObjectBase<Shooters>
{
    public int[]           HPs;
    public Color[]         Colors;
    public AbilityInfo[]   TarAbilities;
    public AbilityInfo[]   ShooterInfos;
}
