namespace UnityEngine.UI
{
    /// <summary>
    /// An invisible graphic: it draws nothing but takes pointer raycasts over its rect, so a
    /// button on it is clickable where the graphics around it do not catch raycasts.
    /// </summary>
    public class PointerRaycastReceiver : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
