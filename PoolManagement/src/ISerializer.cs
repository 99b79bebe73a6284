/*
 * Type-driven serialization contract: file load and save reporting success as bool, byte array
 * conversion both ways, generic overloads with an optional default, a version byte, and a per-type
 * support check.
 */
using System;

public interface ISerializer
{
	bool TryLoad(Type t, ref object returnType, string fileName);
	bool Save(Type t, object o, string fileName);
	byte VersionNumber { get; }
	bool IsSerializable(Type t);
	byte[] SerializeObject(object o);
	object DeserializeObject(Type t, byte[] b);
	T DeserializeObject<T>(byte[] b);
	T DeserializeObject<T>(byte[] b, T defaultValue);
}
