/*
 * Keeps tutorial entries in a ScriptableObject asset and looks them up by ID through a lazily
 * filled dictionary.
 */
using RalroRo;
using RalroRo.Attributes;
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialEntry
{
    public int ID;
    public string Name;

    public TutorialTypeEnum Type;

    public List<Message> Messages;
}

#region ScriptableObject bit

[Serializable]
public class Tutorials : ScriptableObjectBase<Tutorials>
{
    public List<TutorialEntry> TutorialEntries;

    private Dictionary<int, TutorialEntry> cache = new Dictionary<int, TutorialEntry>();

    public static TutorialEntry GetCachedInfo(int id)
    {
        TutorialEntry entry = null;
        if (!Instance.cache.TryGetValue(id, out entry))
        {
            entry = Instance.TutorialEntries.Find(p => p.ID == id);
            // A miss is cached as null too, so an unknown ID is searched only once. With duplicate
            // IDs, the first entry in the list wins.
            Instance.cache.Add(id, entry);
        }
        return entry;
    }
}
#endregion
