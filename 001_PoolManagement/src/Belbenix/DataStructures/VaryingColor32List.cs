using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Color32 elements. It declares no members.
    /// </summary>
    public class VaryingColor32List : VaryingList<Color32>
    {
    }
}
