/*
 * Three choices for a state change: None, Active or Scale.
 */
namespace UnityEngine.UI
{
	public enum HerpStateChangeActionEnum
	{
		None,
		Active,
		Scale
	}
}
