using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Vector2 elements. It declares no members.
    /// </summary>
    public class VaryingVector2List : VaryingList<Vector2>
    {
    }
}
