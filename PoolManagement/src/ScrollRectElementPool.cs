/*
 * Binds the generic base pool to ScrollRectElement itself.
 */
using UnityEngine;

public class ScrollRectElementPool: ScrollRectElementBasePool<ScrollRectElement>
{

}
