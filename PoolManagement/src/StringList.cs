/*
 * Serializable wrapper around a string list that exposes read-only indexing and the count, while
 * the List field itself stays public and settable.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StringList
{
    public string this[int i] {
        get {
            return List[i];
        }
    }

    public int Count {
        get {
            return List.Count;
        }
    }

    [UnityEngine.SerializeField]
    public List<string> List;
}
