using System;
using ProtoBuf;
using RalroRo;

/// <summary>
/// An asset reference that a resolver turns into the asset: GUID is the lookup key, Path the
/// asset's path below a Resources folder (with extension), ResolverGUID the resolver asset that
/// knows it. An empty ResolverGUID means no resolver holds the reference.
/// </summary>
[Serializable]
[ProtoContract]
[ProtoInclude(10, typeof(RalroRoSpriteRef))]
public class RalroRoBaseRef : EditorFileReference
{
    [ProtoMember(1)]
    public string Path;

    [ProtoMember(2)]
    public string ResolverGUID;

    public RalroRoBaseRef()
    {
    }

    /// <summary>
    /// The player has one resolver, the ResourcesResolver asset.
    /// </summary>
    public IGUIDResolver Resolver
    {
        get { return ResourcesResolver.Instance; }
    }

    public virtual bool IsEmpty
    {
        get { return string.IsNullOrEmpty(GUID); }
    }

    public override string ToString()
    {
        return string.Format("GUID: {0}, Path: {1}, Resolver: {2}", GUID, Path, ResolverGUID);
    }
}
