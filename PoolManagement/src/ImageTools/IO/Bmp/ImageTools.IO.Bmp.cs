using ImageTools.Core;
using ImageTools.IO.Common;

namespace ImageTools.IO.Bmp
{
    #region Bmp compression

    /// <summary>
    /// Order follows the BMP header's compression field: RGB 0, RLE8 1, RLE4 2, BitFields 3, JPEG
    /// 4, PNG 5. Reordering would change what a stored value means.
    /// </summary>
    internal enum BmpCompression
    {
        /// <summary>
        /// Specifies an uncompressed format.
        /// </summary>
        RGB,

        /// <summary>
        /// Specifies a run-length encoded format for bitmaps.
        /// </summary>
        RLE8,

        /// <summary>
        ///  Specifies a run-length encoded format for bitmaps.
        /// </summary>
        RLE4,

        /// <summary>
        /// Specifies that the bitmap is not compressed and that the color table consists of three DWORD color masks that
        /// specify the red, green, and blue components, respectively, of each pixel.
        /// </summary>
        BitFields,

        /// <summary>
        /// Windows 98/Me, Windows 2000/XP:  Specifies that the image is
        /// a JPEG image.
        /// </summary>
        JPEG,

        /// <summary>
        /// Windows 98/Me, Windows 2000/XP:  Specifies that the image is
        /// a PNG image.
        /// </summary>
        PNG
    }

    #endregion
}
