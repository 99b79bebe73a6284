/*
 * Contract a scroll rect uses to ask a pool whether an element is needed at a position, to react
 * to scrolling, and to reset or refresh fills; it also exposes edge lines, top and bottom indices,
 * default element size and a force-calculate flag.
 */
using UnityEngine.UI;

public interface IScrollRectElementBasePool
{
	bool NeedElemOnBottom(ScrollRectItem item, int i, float position, bool horizontal, bool all = false);
	void OnScroll(OptimizedVerticalScrollRect SRect);
	void ResetPool();
	float TopLine { get; }
	float BottomLine { get; }
	float LeftLine { get; }
	float RightLine { get; }
	int TopIndex { get; }
	int BottomIndex { get; }
	float DefaultHeight { get; }
	float DefaultWidth { get; }
	bool ForceCalculate { get; }
	void RefreshFills();
}
