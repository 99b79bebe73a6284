/*
 * Shared asset holding enemy rendering materials and a texture, such as the frozen explosion
 * material, plus a sample count constant.
 */
using System;
using Stores;
using UnityEngine;

[Serializable]
public class Enemies : ScriptableObjectBase<Enemies>
{
    public Material FrozenMaterial;
	public Material FrozenExplosionMaterial;
    public Material FrozenPhalanxMaterial;
    public Material GoblinMaterial;
    public Material PhalanxMaterial;
	public Texture BlackTexture;

	public const int AnimationSampleCount = 100;
}
