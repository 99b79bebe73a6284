/*
 * Passes OnFall through to the Shooter in Receiver, which must be assigned.
 */
using UnityEngine;

public class ShooterAnimationForwarder : MonoBehaviour {

    public Shooter Receiver;

    public void OnFall()
    {
        Receiver.OnFall();
    }
}
