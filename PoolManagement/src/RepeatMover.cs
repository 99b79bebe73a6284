/*
 * Moves the object on a repeating timer from its awake-time local position to TargetPosition,
 * waits, then moves it back.
 */
using UnityEngine;
using System.Collections;

public class RepeatMover : RalroRoBehaviour
{
    public Vector3 TargetPosition;
    Vector3 StartPosition;
    public float RepeatTime;
    public float WaitTime;
    public float Speed;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();

        this.StartPosition = this.cachedTransform.localPosition;

        // Pop first fires after RepeatTime seconds, then every RepeatTime seconds after that.
        this.InvokeRepeating("Pop", RepeatTime, RepeatTime);
    }

	public void Pop()
	{
		// StartCoroutine cannot run on an inactive object, so ticks that arrive while it is
		// inactive are skipped.
		if (this.gameObject.activeInHierarchy)
		{
			StartCoroutine(this.PopCoroutine());
		}
	}

	public IEnumerator PopCoroutine()
	{
		float t = 0;
		// t grows by Speed per second, so Speed 2 reaches the target in about 0.5 s, and Lerp
		// clamps any overshoot. A full cycle lasts about 2/Speed plus WaitTime; with a shorter
		// RepeatTime, cycles overlap.
		while (t < 1)
		{
			t += Time.deltaTime * Speed;
			this.cachedTransform.localPosition = Vector3.Lerp(StartPosition, TargetPosition, t);
			yield return null;
		}

		yield return new WaitForSeconds(WaitTime);

		while (t > 0)
		{
			t -= Time.deltaTime * Speed;
			this.cachedTransform.localPosition = Vector3.Lerp(StartPosition, TargetPosition, t);
			yield return null;
		}
	}
}
