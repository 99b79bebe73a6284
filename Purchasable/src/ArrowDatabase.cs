/*
 * Protobuf-loaded list of arrow definitions, plus arrow type ids 0 to 5 with their display names
 * in a parallel array.
 */
using ProtoBuf;

[ProtoContract]
public class ArrowDatabase : ProtoLoader<ArrowDatabase>
{
	public const int NORMAL = 0;

	public const int EXPLOSIVE = 1;

	public const int ELECTRIC = 2;

	public const int FIRE = 3;

	public const int ARMOR_PIERCING = 4;

	public const int FROZEN = 5;

	public static int[] ARROW_TYPE_VALUES = new int[6]
	{
		0,
		1,
		2,
		3,
		4,
		5
	};

	/// <summary>
	/// Entry i is the name of type id i.
	/// </summary>
	public static string[] ARROW_TYPE_NAMES = new string[6]
	{
		"Normal",
		"Explosive",
		"Electric",
		"Fire",
		"ArmorPiercing",
		"Frozen"
	};

	[ProtoMember(1)]
	public ArrowData[] Arrows;
}
