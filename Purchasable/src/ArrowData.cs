/*
 * Holds one arrow type's stats as loaded through protobuf: timing, production, unlock
 * requirements, visuals and particle damage. The two type ids are stored as ints and exposed as
 * ID4, cast on first read and then cached. The requirement helpers turn the stored level into a
 * 1-based string and check the player's XP.
 */
using System.Runtime.CompilerServices;
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class ArrowData : Item
{
	[ProtoMember(1)]
	public int ShootTypeInternal;

	private bool m_ShootTypeCached;

	private ID4 m_ShootType;

	[ProtoMember(2)]
	public int ManufactureTypeInternal;

	private bool m_ManufactureTypeCached;

	private ID4 m_ManufactureType;

	[ProtoMember(3)]
	public float EffectDuration;

	[ProtoMember(4)]
	public int ProductionDuration;

	[ProtoMember(5)]
	public int ProductionQuantity;

	[ProtoMember(6)]
	public int Day;

	[ProtoMember(7)]
	public int LevelRequired;

	[ProtoMember(8)]
	public int XPRequired;

	[ProtoMember(9)]
	public Color LineColor;

	[ProtoMember(10)]
	public string ParticlePath;

	[ProtoMember(11)]
	public EditorFileReference ParticleObject;

	[ProtoMember(12)]
	public LanguageKey TutorialMessage;

	[ProtoMember(13)]
	public float ParticleDamageTick;

	[ProtoMember(14)]
	public int ParticleDamage;

	public ID4 ShootType
	{
		get
		{
			// The cast happens only on the first read, so later changes to ShootTypeInternal are
			// not seen here; ManufactureType behaves the same way.
			if (!m_ShootTypeCached)
			{
				m_ShootTypeCached = true;
				m_ShootType = (ID4)ShootTypeInternal;
			}
			return m_ShootType;
		}
	}

	public ID4 ManufactureType
	{
		get
		{
			if (!m_ManufactureTypeCached)
			{
				m_ManufactureTypeCached = true;
				m_ManufactureType = (ID4)ManufactureTypeInternal;
			}
			return m_ManufactureType;
		}
	}

	public int LevelRequirement
	{
		get
		{
			return LevelRequired;
		}
	}

	public string LevelRequirementString
	{
		get
		{
			// The stored level is 0-based, so 0 shows as "1".
			return (LevelRequirement + 1).ToStringFast();
		}
	}

	public bool HasEnoughXP
	{
		get
		{
			// The check is inclusive: XP equal to XPRequired passes.
			return TinyData.Instance.XP >= XPRequired;
		}
	}
}
