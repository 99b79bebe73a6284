/*
 * Holds one camera rotation per index, and CurrentRotation returns the one at GameControl's
 * CurrentIndex, which must be a valid index into Rotations.
 */
using UnityEngine;
using RalroRo.Extensions;

public class CameraRotator : RalroRoSingleton<CameraRotator> {

    public Camera MainCamera, SecondaryCamera;
    public Quaternion[] Rotations;
    public SafeFrame Safeframe;

    public static Quaternion CurrentRotation
    {
        get { return Instance.Rotations[GameControl.Instance.CurrentIndex]; }
    }
}
