/*
 * Data-free marker attribute for fields, allowed once per field.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class TagSelectorAttribute : PropertyAttribute
{
    public TagSelectorAttribute() { }
}
