/*
 * Base class giving empty virtual hooks that StorageManager invokes. OnCreateNew runs for new
 * instances, OnReBuild and OnUpgrade after loading, OnSave before writing, and OnInvalidate on
 * replacement or clearing. Merge returns its first array unchanged.
 */
using System;
using RalroRo.Helpers;
// --------------------
// Basic Syncable class
// --------------------
[Serializable]
public class SyncableObject : IOnCreateNew, IOnInvalidate, IOnMerge, IOnReBuild, IOnSave {
    public int Version = 0;
    public string TimeStamp = "0";

    public virtual void OnReBuild()
    {
    }

    public virtual void OnCreateNew()
    {
    }

    public virtual void OnSave()
    {
    }

    public virtual void OnUpgrade()
    {
    }

    public virtual void OnInvalidate() {
    }

    public T[] Merge<T>(T[] a, T[] b) {
        return a;
    }
}
