/*
 * Moves Camera.main a small amount each frame, using the gyroscope rotation rate when one is
 * available and the mouse position otherwise. It then broadcasts previousPosition minus
 * currentPosition through the static OnMove event, which Parallax objects add to their own
 * positions. Start turns on the gyro and calls RecachePosition to store the camera's starting
 * pose. In gyro mode currentPosition is an offset clamped to ±0.5 and added to the start position,
 * while in mouse mode it is a world position eased toward the start pose plus a rotated screen
 * offset.
 */
using UnityEngine;

/// <summary>
/// Controls the parallax effect based on the camera movement, according to the device accelerometer
/// and moves all children with a Parallax class behaviour
/// </summary>
public class ParallaxCamera : RalroRoSingleton<ParallaxCamera>
{
    public static bool DisableParallax = false;

    /// <summary>
    /// The empty delegate lets Update invoke OnMove without a null check when nothing is
    /// subscribed.
    /// </summary>
    public static event System.Action<Vector2> OnMove = delegate { };

    Transform m_cam;
    Transform cam
    {
        get
        {
            if (m_cam == null)
            {
                m_cam = Camera.main.transform;
            }
            return m_cam;
        }
    }

    Vector3 startPosition;
    Quaternion startRotation;
    /// <summary>
    /// Rebuilt on every read from the current Screen size, so a resized window is always covered.
    /// </summary>
    Rect screenRect
    {
        get
        {
            return new Rect(0, 0, Screen.width, Screen.height);
        }
    }

    Gyroscope gyro;
    Vector3 currentPosition;
    Vector3 previousPosition;
    bool gyroEnabled;

    public bool AutoReposition;

    #region RalroRoBehaviour implementation

    public override void Start()
    {
        base.Start();
        if (SystemInfo.supportsGyroscope && !DisableParallax)
        {
            this.gyro = Input.gyro;
            gyro.enabled = true;
            gyroEnabled = true;
        }
        RecachePosition();
    }
        
    /// <summary>
    /// Turns the gyro back on after OnDisable switched it off.
    /// </summary>
    void OnEnable()
    {
        if (SystemInfo.supportsGyroscope && !DisableParallax)
        {
            this.gyro = Input.gyro;
            gyro.enabled = true;
            gyroEnabled = true;
        }
    }
    #endregion
    #region RalroRoSingleton implementation
    public void Reposition(float z)
    {
        currentPosition = currentPosition.SetZ(z);
        startPosition = startPosition.SetZ(z);
    }
    #endregion
    #region Unity Callbacks		

    /// <summary>
    /// Captures the camera's current pose as the reference for both modes, and resets
    /// previousPosition so the next broadcast delta starts from zero.
    /// </summary>
    public void RecachePosition()
    {
        if (cam == null)
        {
            return;
        }
        currentPosition = cam.position;
        startPosition = cam.position;
        startRotation = cam.rotation;
        previousPosition = currentPosition;
    }

    void Update()
    {
        if (DisableParallax)
        {
            return;
        }
        if (cam == null)
        {
            return;
        }
        if (gyroEnabled)
        {

            Vector3 speed = gyro.rotationRateUnbiased * 0.05f;
            // remainingX and remainingY slow the motion as the offset moves away from centre.
            // Example: x = -0.4 and speed.y = -0.1 gives remainingX 0.6, so speed.y becomes -0.06
            // and x becomes -0.46. Motion back toward centre is not scaled.
            float remainingX = 1 - Mathf.Abs(currentPosition.x);
            float remainingY = 1 - Mathf.Abs(currentPosition.y);
            //Device rotation goes Landscape - Reverse landscape
            if (speed.y < 0 && currentPosition.x < 0)
            {
                speed.y *= remainingX;
            }
            if (speed.y > 0 && currentPosition.x > 0)
            {
                speed.y *= remainingX;
            }

            //Device goes Portrait - Reverse Portrait
            if (speed.x > 0 && currentPosition.y < 0)
            {
                speed.x *= remainingY;
            }
            if (speed.x < 0 && currentPosition.y > 0)
            {
                speed.x *= remainingY;
            }

            // Rotation about the device y axis moves x, and rotation about x moves y in the
            // opposite direction. Both results are clamped to [-0.5, 0.5].
            currentPosition = new Vector3(Mathf.Clamp(currentPosition.x + speed.y, -0.5F, 0.5F), Mathf.Clamp(currentPosition.y - speed.x, -0.5F, 0.5F), currentPosition.z);
            cam.position = currentPosition.Add(startPosition.x, startPosition.y);
        }
        else
        {
            if (screenRect.Contains(Input.mousePosition))
            {
                // The mouse position is normalised to 0..1 and then shifted to -0.5..0.5, so the
                // screen centre maps to (0, 0) and the right edge to x = 0.5.
                Vector2 screenPosition = new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height);
                Vector2 tranformedPosition = new Vector2(screenPosition.x - 0.5f, screenPosition.y - 0.5f);
                // Rotating by startRotation lines the offset up with the camera's original facing
                // before it is added to startPosition.
                Vector3 rotatedPosition = startRotation * tranformedPosition;
                Vector3 newPosition = startPosition + rotatedPosition;
                // Eases toward the target at a rate of deltaTime * 3 rather than jumping, and only
                // while the mouse is inside the screen.
                currentPosition = Vector3.Lerp(currentPosition, newPosition, Time.deltaTime * 3);
                cam.position = currentPosition;
            }
        }
        if (AutoReposition)
        {
            // The return target is a zero offset at the start depth in gyro mode, and
            // startPosition in mouse mode.
            currentPosition = Vector3.Lerp(currentPosition, gyroEnabled ? new Vector3(0f, 0f, startPosition.z) : startPosition, Time.deltaTime);
        }

        // The broadcast is the opposite of the camera's movement. Example: if the camera moves
        // +0.1 in x, listeners receive -0.1.
        OnMove(previousPosition - currentPosition);
        previousPosition = currentPosition;

    }
        
    void OnDisable()
    {
        if (gyroEnabled)
        {
            gyro.enabled = false;
        }
    }
    #endregion
}
