using System;
using UnityEngine;

/// <summary>
/// Allowed once per field and carries no data of its own.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
public class ReadOnlyAttribute : PropertyAttribute 
{
    //THIS ONE IS DRAWED WITH A CUSTOM PROPERTY DRAWER
    //Use: [ReadOnly] public new string name;
}
