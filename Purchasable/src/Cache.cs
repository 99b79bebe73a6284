/*
 * Holds a serializable root transform and an integer count.
 */
using System;
using UnityEngine;

[Serializable]
public class Cache
{
    public Transform Root;
    public int Count; 
}
