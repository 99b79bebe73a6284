/*
 * Empty serializable asset type deriving from ScriptableObjectBase with no members.
 */
using System;
using UnityEngine;

[Serializable]
public class Rewards : ScriptableObjectBase<Rewards>
{
}
