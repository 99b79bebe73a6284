using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to int elements. It declares no members.
    /// </summary>
    public class VaryingIntList : VaryingList<int>
    {
    }
}
