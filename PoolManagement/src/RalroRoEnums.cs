/*
 * Shared enums and a GUID holder. JsonIgnoreWhen is a flags set, so its values combine bitwise:
 * Serializing together with Deserializing is 3. WireType uses -1 for None, 0 to 5 for the rest,
 * and 8 for SignedVariant.
 */
using System;
using RalroRo.Attributes;

[Flags]
public enum JsonIgnoreWhen
{
	Never = 0,
	Serializing = 1 << 0,
	Deserializing = 1 << 1,
	// Written even when it is a read-only property, never read back.
	AlwaysSerialize = 1 << 2
}

public enum RalroRoBundleLoadType
{
	Resources,
	StreamingAssets,
	Assetbundle,
}

public enum TextureLoadType
{
	Texture,
	Normal
}

public enum AudioPan
{
	Auto = 0,
	Force2D,
	Force3D,
}

public enum TextWithImageLineOptionType
{
	SetColor = 0,
	BackToDefaultColor,
	MaxSize,
	FontSize,
	ImageSize,
}

public enum WireType
{
	None = -1,
	Variant = 0,
	Fixed64 = 1,
	Length = 2,
	StartGroup = 3,
	EndGroup = 4,
	Fixed32 = 5,
	SignedVariant = 8,
}

/// <summary>
/// Serializable lets Unity store the GUID string field inside other serialized objects.
/// </summary>
[Serializable]
public struct AssetGUID
{
	public string GUID;
}
