using System.Runtime.CompilerServices;
using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Vector3 elements. It declares no members.
    /// </summary>
    public class VaryingVector3List : VaryingList<Vector3>
    {
    }
}
