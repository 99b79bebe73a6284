/*
 * Lights the first N pooled image switchers and turns the rest off. N is clamped to the pool's
 * capacity, and the pool is initialized the first time it is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuntimeImageGroup : ComponentPool<RuntimeImageSwitcher> {
    new public int Count {
        set {
            if (Container.Length == 0) Init ();

            value = Mathf.Clamp (value, 0, Capacity);

            for (var i = 0 ; i < value ; ++i)
                Container[i].IsOn = true;

            for (var i = value ; i < Capacity ; ++i)
                Container[i].IsOn = false;
        }
    }
}
