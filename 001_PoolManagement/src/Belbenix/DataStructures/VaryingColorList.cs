using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Color elements. It declares no members.
    /// </summary>
    public class VaryingColorList : VaryingList<Color>
    {
    }
}
