/*
 * An empty singleton marked with LoadFromPrefab set to true.
 */
using UnityEngine;
using RalroRo.Attributes;

[RalroRoSingletonAttribute(LoadFromPrefab = true)]
public class Intro : RalroRoSingleton<Intro>
{

}
