/*
 * On Start, adds Vector3Extension.Random(axis) once to the object's world position.
 */
using UnityEngine;

public class RandomPositioner : MonoBehaviour
{
	public Vector3 axis = Vector3.zero;
	private float s;

	void Start()
	{
		transform.position += Vector3Extension.Random(axis);
	}
}
