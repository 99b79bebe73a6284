/*
 * Callback contract for height and width changes of an element.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public interface IOnElementHeightChanged
	{
		void OnElementHeightChanged();
		void OnElementWidthChanged();
	}
}
