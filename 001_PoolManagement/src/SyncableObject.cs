using System;
using RalroRo.Helpers;
// --------------------
// Basic Syncable class
// --------------------
[Serializable]
public class SyncableObject : IOnCreateNew, IOnInvalidate, IOnMerge, IOnReBuild, IOnSave, ISyncableObject {
    /// <summary>
    /// New objects start at Version 0 and TimeStamp "0". StorageManager calls OnUpgrade after every
    /// load.
    /// </summary>
    public int Version = 0;
    public string TimeStamp = "0";

    public string GetTimeStamp()
    {
        return TimeStamp;
    }

    public void SetTimeStamp(string currentTime)
    {
        TimeStamp = currentTime;
    }

    /// <summary>
    /// Nothing saves to a cloud (StorageManager.SaveToCloud is empty), so there is no cloud stamp
    /// to keep.
    /// </summary>
    public void SetCloudTimeStamp(string saveTimeStamp)
    {
    }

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

    /// <summary>
    /// Always returns a unchanged; b is ignored.
    /// </summary>
    public T[] Merge<T>(T[] a, T[] b) {
        return a;
    }
}
