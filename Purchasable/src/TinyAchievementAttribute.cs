/*
 * Attribute on category fields that records a group number and an optional enemy or arrow
 * dependency.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class TinyAchievementAttribute : Attribute
{
    public int Group;
    public DependencyTypeEnum DependencyType;
    public object DependencyEnumValue;
}
