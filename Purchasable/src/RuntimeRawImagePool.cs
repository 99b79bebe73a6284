/*
 * Declares a component pool of RuntimeRawImage that adds no members of its own.
 */
using UnityEngine.UI;

public class RuntimeRawImagePool : ComponentPool<RuntimeRawImage>
{
}
