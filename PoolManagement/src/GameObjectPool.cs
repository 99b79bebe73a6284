using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector list of copies of one template object (e.g. a panel's buttons). Setting Capacity
/// shows the first Capacity copies, making more from Prefab when needed, and hides the rest.
/// </summary>
[Serializable]
public class GameObjectPool
{
    public GameObject Prefab;

    public List<GameObject> Items = new List<GameObject>();

    private int capacity;

    public int Capacity
    {
        get { return capacity; }
        set
        {
            capacity = Mathf.Max(0, value);
            while (Items.Count < capacity)
            {
                Items.Add(UnityEngine.Object.Instantiate(Prefab, Prefab.transform.parent, false));
            }
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].SetActive(i < capacity);
            }
        }
    }

    public GameObject this[int i]
    {
        get { return Items[i]; }
    }
}
