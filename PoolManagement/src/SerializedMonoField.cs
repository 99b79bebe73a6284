/*
 * Holds one MonoBehaviour reference in its public Target field.
 */
using UnityEngine;


public class SerializedMonoField: BaseBehaviour
{
	public MonoBehaviour Target;
}
