/*
 * Each frame, adds Speed per real second to the sibling ScrollRect's vertical velocity, ignoring
 * Time.timeScale, so scrolling keeps speeding up while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent (typeof (ScrollRect))]
public class ScrollRectAutoScroller : MonoBehaviour
{
	private ScrollRect srect;
	public float Speed = 1.0f;
	Vector2 cachedVelocity;
	public void OnEnable ()
	{
		srect = GetComponent<ScrollRect> ();
	}
	// Update is called once per frame
	public void Update ()
	{
		cachedVelocity = srect.velocity;
		cachedVelocity.y += Speed * Time.unscaledDeltaTime;

		srect.velocity = cachedVelocity;
	}
}
