/*
 * A goblin that uses GoblinBase behaviour unchanged.
 */
using UnityEngine;

public sealed class GoblinScout : GoblinBase
{

}
