/*
 * Class attribute that carries a Name and a BuildTargetDependent flag.
 */
using UnityEngine;
using System;

[AttributeUsage(validOn: AttributeTargets.Class)]
public class ScriptableObjectAttribute : Attribute
{
    public string Name;
    public bool BuildTargetDependent;
}
