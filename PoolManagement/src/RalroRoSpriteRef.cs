/*
 * Serializable protobuf reference that looks up its Sprite through Resolver by ResolverGUID on
 * every access. An empty GUID gives null, and IsEmpty is true whenever the lookup returns null.
 */
using UnityEngine;
using RalroRoPlugins;
using RalroRo.Extensions;

[System.Serializable]
[ProtoBuf.ProtoContract]
public class RalroRoSpriteRef : RalroRoBaseRef
{
    public RalroRoSpriteRef() : base() { }

    public Sprite Sprite
    {
        get
        {
            if (!string.IsNullOrEmpty(ResolverGUID))
            {
                return Resolver.ResolveSpriteGUID(this);
            }
            return null;
        }
    }

    public override bool IsEmpty
    {
        get
        {
            return Sprite == null;
        }
    }

    public override string ToString()
    {
        return base.ToString() + "; " + Sprite.PrintIsNull();
    }
}
