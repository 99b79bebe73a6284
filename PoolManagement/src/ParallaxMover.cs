/*
 * Keeps a two-dimensional offset that it drives from the gyroscope or the mouse, without moving
 * any camera. Every frame it broadcasts that absolute offset, not a delta, through the static
 * OnMove event to ParallaxMoverFollower objects. Start enables the gyro when it is supported and
 * resets the offset to zero.
 */
using UnityEngine;

/// <summary>
/// Controls the parallax effect based on the camera movement, according to the device accelerometer
/// and moves all children with a Parallax class behaviour
/// </summary>
public class ParallaxMover : RalroRoSingleton<ParallaxMover>
{
	public static event System.Action<Vector2> OnMove = delegate {};

	Rect screenRect
	{
		get
		{
			return new Rect(0,0,Screen.width,Screen.height);
		}
	}

    Gyroscope gyro;
    Vector2 prevPosition;
    Vector2 currentPosition;
    bool gyroEnabled;

    public bool AutoReposition;

	#region RalroRoBehaviour implementation

    public override void Start()
    {
        base.Start();
        // Unlike ParallaxCamera, this does not check any disable flag.
        if (SystemInfo.supportsGyroscope)
        {
            this.gyro = Input.gyro;
            gyro.enabled = true;
            gyroEnabled = true;
        }
        RecachePosition();
    }

  	#endregion

	#region RalroRoSingleton implementation
	public void Reposition(float z)
	{
        currentPosition = currentPosition.SetZ(z);
	}
	#endregion

    #region Unity Callbacks		

    /// <summary>
    /// Puts the offset back at the centre.
    /// </summary>
    public void RecachePosition()
    {
        currentPosition = Vector2.zero;
    }

    void Update()
    {
        if (gyroEnabled)
        {
            // Uses the same edge damping and ±0.5 clamp as ParallaxCamera. For example, y = 0.3
            // with speed.x = -0.1 scales speed.x by 0.7.
            Vector3 speed = gyro.rotationRateUnbiased * 0.05f;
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

            // The two-argument Vector3 is converted back to a Vector2, so z is dropped.
            currentPosition = new Vector3(Mathf.Clamp(currentPosition.x + speed.y, -0.5F, 0.5F), Mathf.Clamp(currentPosition.y - speed.x, -0.5F, 0.5F));
        } 
        else 
        {
            if (screenRect.Contains (Input.mousePosition)) 
            {
                // Viewport coordinates run from 0 to 1 across Camera.main's view, so subtracting
                // 0.5 centres them.
                Vector2 screenPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                Vector2 tranformedPosition = new Vector2(screenPosition.x - 0.5f, screenPosition.y - 0.5f);
                // The offset moves opposite to how far the mouse moved since the last frame.
                // Example: a move of 0.1 to the right pushes the target 0.1 to the left, eased at
                // deltaTime * 10. This path does not clamp the offset.
                currentPosition = Vector2.Lerp(currentPosition, currentPosition + prevPosition - tranformedPosition, Time.deltaTime * 10);
                prevPosition = tranformedPosition;
            }
        }
        if (AutoReposition)
        {
            currentPosition = Vector3.Lerp(currentPosition, Vector2.zero, Time.deltaTime);
        }
        // Sends the absolute offset, so listeners should place objects rather than accumulate
        // movement.
        OnMove(currentPosition);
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
