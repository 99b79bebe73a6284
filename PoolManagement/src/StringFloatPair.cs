/*
 * Holds a name paired with a float value as a plain mutable pair.
 */
using UnityEngine;

public class StringFloatPair {
	public string Name;
	public float Value;
}
