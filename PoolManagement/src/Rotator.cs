/*
 * Rotates by Speed degrees per second on unscaled time, so a timeScale of 0 does not stop it.
 */
using UnityEngine;

public class Rotator : RalroRoBehaviour
{
    public Vector3 Speed;

    void Update()
    {
        this.cachedTransform.Rotate(Speed * Time.unscaledDeltaTime);
    }
}
