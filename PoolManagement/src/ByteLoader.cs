/*
 * Loaders that derive from this type use ProtobufSerializer.Instance, which the static constructor
 * assigns.
 */
using UnityEngine;
using System.Linq.Expressions;

public abstract class ByteLoader<T> : Loader<T> where T : Loader<T>, new()
{
    
    static ByteLoader()
    {
        Serializer = ProtobufSerializer.Instance;
    }
}
