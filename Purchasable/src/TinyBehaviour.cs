/*
 * A behaviour that only carries a BaseType value.
 */
using UnityEngine;

public class TinyBehaviour : RalroRoBehaviour
{
    public BaseType BaseType;
}
