namespace UnityEngine.UI
{
    public partial class RuntimeRawImage
    {
        /// <summary>
        /// The atlas answers a request (IRuntimeAtlasElement): keeps where the image lies in the
        /// atlas (a null bundle: no image to draw) and redraws.
        /// </summary>
        public void OnImageLoaded(RalroRoBundleObject bundleObject, Material material, Rect uvRect, bool imageLoaded)
        {
            if (this == null)
                return;
            // An answer for an image this graphic no longer shows.
            if (bundleObject != null && bundleObject != m_TextureObj)
                return;
            node = bundleObject == null ? null : new AtlasNode(0) { BundleObject = bundleObject, uvRect = uvRect, imageLoaded = imageLoaded };
            OnImageLoadedToAtlas();
        }
    }
}
