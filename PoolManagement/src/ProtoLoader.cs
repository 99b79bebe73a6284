/*
 * Each closed loader type sets the shared protobuf singleton as its Serializer when first used.
 */
using UnityEngine;

public abstract class ProtoLoader<T> : Loader<T> where T : ProtoLoader<T>, new()
{
	static ProtoLoader()
	{
		Serializer = ProtobufSerializer.Instance;
	}
}
