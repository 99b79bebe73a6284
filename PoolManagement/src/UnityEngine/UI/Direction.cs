/*
 * UI motion directions: scale, four edges, closest edge, fall, in and out.
 */
using System;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;
using RalroRo.Extensions;

namespace UnityEngine.UI
{
	public enum Direction 
	{
		Scale, 
		Up,
		Down,
		Left,
		Right,
		Auto_ClosestEdge,
		Fall,
		In,
		Out,
	}
}
