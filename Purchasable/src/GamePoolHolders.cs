/*
 * Five serializable pool holders differ only in the script their entries wrap: arrows, dandelions,
 * corpse flies, lightning and blood. Each OnCreateNew wraps the given GameObject in a
 * SerializablePooledGameObjectWithScript of that script type. Each entry also receives the holder
 * itself and the holder's size.
 */
using System;
using PoolManagement;
using UnityEngine;

/// <summary>
/// Inspector pools of the scene's pooled objects; each entry caches the object's script.
/// </summary>
[Serializable]
public class ArrowPoolHolder : SerializableGameObjectPoolTemplate<SerializablePooledGameObjectWithScript<Arrow>>
{
    protected override SerializablePooledGameObjectWithScript<Arrow> OnCreateNew(GameObject go)
    {
        // The entry gets this holder and the value size has at the moment the entry is made.
        return new SerializablePooledGameObjectWithScript<Arrow>(go, this, this.size);
    }
}

/// <summary>
/// Without Serializable, Unity would neither store this holder as a component field nor show it in
/// the inspector.
/// </summary>
[Serializable]
public class DandelionPoolHolder : SerializableGameObjectPoolTemplate<SerializablePooledGameObjectWithScript<Dandelion>>
{
    protected override SerializablePooledGameObjectWithScript<Dandelion> OnCreateNew(GameObject go)
    {
        return new SerializablePooledGameObjectWithScript<Dandelion>(go, this, this.size);
    }
}

[Serializable]
public class CorpseFliesPoolHolder : SerializableGameObjectPoolTemplate<SerializablePooledGameObjectWithScript<CorpseFlies>>
{
    protected override SerializablePooledGameObjectWithScript<CorpseFlies> OnCreateNew(GameObject go)
    {
        return new SerializablePooledGameObjectWithScript<CorpseFlies>(go, this, this.size);
    }
}

[Serializable]
public class LightningKillPoolHolder : SerializableGameObjectPoolTemplate<SerializablePooledGameObjectWithScript<Lightning>>
{
    protected override SerializablePooledGameObjectWithScript<Lightning> OnCreateNew(GameObject go)
    {
        return new SerializablePooledGameObjectWithScript<Lightning>(go, this, this.size);
    }
}

[Serializable]
public class BloodPoolHolder : SerializableGameObjectPoolTemplate<SerializablePooledGameObjectWithScript<Blood>>
{
    /// <summary>
    /// Built exactly like the arrow entry; only the wrapped script type differs.
    /// </summary>
    protected override SerializablePooledGameObjectWithScript<Blood> OnCreateNew(GameObject go)
    {
        return new SerializablePooledGameObjectWithScript<Blood>(go, this, this.size);
    }
}
