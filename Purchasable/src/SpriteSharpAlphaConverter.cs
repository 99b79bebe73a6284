/*
 * Holds two materials, a root transform and a uniform-scale flag set in the inspector, and
 * declares no methods.
 */
using UnityEngine;

public class SpriteSharpAlphaConverter : MonoBehaviour {
	public Material OpaqueMaterial;
	public Material AlphaMaterial;
	public Transform Root;
	public bool SetUniformScale;
}
