/*
 * Holds the art references the UI needs as one ScriptableObjectBase asset: shield colors, a
 * grayscale material, bundle objects for currencies and refills, and per-race level images.
 * Sprites that vary by race are chosen with TinyData.Instance.SelectedSetting, where 0, 1 and 2
 * pick the man, dwarf and elf variants.
 */
using System;
using UnityEngine;

[Serializable]
public class Images : ScriptableObjectBase<Images>
{
	public Color[] ShieldColor;
	public Material GrayscaleMaterial;

	public RalroRoBundleObject ManImageBundleObject;
	public RalroRoBundleObject DwarfImageBundleObject;
	public RalroRoBundleObject ElfImageBundleObject;
	
	public RalroRoBundleObject SelectedSettingDependentSprite
	{
		get
		{
			// Any setting other than 0, 1 or 2 falls back to the man image.
			switch(TinyData.Instance.SelectedSetting)
			{
				case 0:  return ManImageBundleObject;
				case 1:  return DwarfImageBundleObject;
				case 2:  return ElfImageBundleObject;
				default: return ManImageBundleObject;
			}
		}
	}
	
	public RalroRoBundleObject UIGoldBundleObject;
	public RalroRoBundleObject UIGemBundleObject;
	public RalroRoBundleObject UIXPBundleObject;
	
	public RalroRoBundleObject UIIngameArrowRefillBundleObject;
	public RalroRoBundleObject UISpeedUpBundleObject;
	public RalroRoBundleObject UIStorageBundleObject;
	public RalroRoBundleObject UIRandomArrowBundleObject;
	
	public RalroRoBundleObject UIHPRefillBundleObject;
	/// <summary>
	/// Not stored on this asset: each read fetches the image from the Shooters entry at the
	/// selected setting index.
	/// </summary>
	public RalroRoBundleObject UINonTowerCDRefillBundleObject { get { return ScriptableObjectBase<Shooters>.Instance.ShooterInfos[TinyData.Instance.SelectedSetting].Image; } }
	public RalroRoBundleObject UITowerCDRefillBundleObject{ get { return ScriptableObjectBase<Shooters>.Instance.TarAbilities[TinyData.Instance.SelectedSetting].Image; } }
	
	public RalroRoBundleObject[] LevelImagesManBundleObject;
	public RalroRoBundleObject[] LevelImagesDwarfBundleObject;
	public RalroRoBundleObject[] LevelImagesElfBundleObject;
	
	public RalroRoBundleObject GetSpriteForLevel(int setting, int index)
	{
		// An unknown setting returns null; index is not range-checked, so it must lie within the
		// chosen array.
		switch(setting)
		{
			case 0: return LevelImagesManBundleObject[index];
			case 1: return LevelImagesDwarfBundleObject[index];
			case 2: return LevelImagesElfBundleObject[index];
			default: return null;
		}
	}
}
