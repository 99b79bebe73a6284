namespace UnityEngine.UI
{
    public partial class RuntimeRawImage
    {
        /// <summary>
        /// The atlas answers a request (IRuntimeAtlasElement): redraw.
        /// </summary>
        public void OnImageLoaded(RalroRoBundleObject bundleObject, Material material, Rect uvRect, bool imageLoaded)
        {
            if (this == null)
                return;
            OnImageLoadedToAtlas();
        }
    }
}
