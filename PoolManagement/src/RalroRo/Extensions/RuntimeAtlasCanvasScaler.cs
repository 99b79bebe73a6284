/*
 * Canvas scaler whose per-frame Update does nothing. Scaling is recomputed only when Recalculate
 * calls the base Handle.
 */
namespace RalroRo.Extensions
{
    using UnityEngine;
    using UnityEngine.UI;


    public class RuntimeAtlasCanvasScaler : CanvasScaler
    {
        protected override void Update()
        {
        }

        public void Recalculate()
        {
            base.Handle();
        }
    }
}
