/*
 * Saved per-bow flags: equipped, bought and seen, serialized through protobuf.
 */
using ProtoBuf;

[ProtoContract]
public class Bow
{
	[ProtoMember(1)]
	public bool Equipped;

	[ProtoMember(2)]
	public bool Bought;

	[ProtoMember(3)]
	public bool Seen;
}
