using System.IO;

namespace Pathfinding.Ionic.Zlib
{
    // The compression_level (or mode) to be used when using a DeflateStream or ZlibStream or
    // GZipStream.
    //
    // This type is unusual in the BCL, but no more unusual than providing 9+2 named
    // compression levels for the deflate algorithm.
    public enum CompressionLevel
    {
        None    =  0,
        /// <summary>
        /// Level0 shares 0 with None. For duplicate values, Enum.ToString may return either name.
        /// </summary>
        Level0  =  0,
        Level1  =  1,
        Level2  =  2,
        Level3  =  3,
        Level4  =  4,        
        Level5  =  5,        
        Level6  =  6,
        Level7  =  7,
        Level8  =  8,
        Level9  =  9,
        
        /// <summary>
        /// These are aliases with no new values. Default equals Level6, BestSpeed Level1 and
        /// BestCompression Level9. Switch labels for both a name and its alias fail to compile as
        /// duplicate cases.
        /// </summary>
        Default =  Level6,
        BestSpeed = Level1,
        BestCompression = Level9,
    }



    // Describes how to flush the current deflate operation.
    //
    public enum FlushType
    {
        /// <summary>
        /// Partial 1, Sync 2, Full 3 and Finish 4 follow the numbering of zlib's flush modes.
        /// </summary>
        None = 0,
        Partial,
        Sync,
        Full,
        Finish
    }


    // The compression strategy to use.
    //
    public enum CompressionStrategy
    {
        /// <summary>
        /// 0, 1 and 2 follow zlib's default, filtered and Huffman-only strategy numbers.
        /// </summary>
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }


    // Describes whether the DeflateStream is compressing or decompressing.
    //
    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }



    enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }



    /// <summary>
    /// The return codes follow zlib: 0 ok, 1 stream end, 2 dictionary needed, negative values for
    /// errors. Window bits 15 means a 32 KB window. The default buffer of 16384 sits above the 1024
    /// minimum.
    /// </summary>
    public static class ZlibConstants
    {
        /// <summary>
        /// indicates the max (and default) value of the "windowBits" parameter for deflate or inflate.
        /// </summary>
        public const int WindowBitsMax = 15;

        /// <summary>
        /// indicates the default value of the "windowBits" parameter for deflate or inflate.
        /// </summary>
        public const int WindowBitsDefault = 15;

        /// <summary>
        /// Return code: The operation was successful. May be returned by CompressStream or
        /// UncompressStream.  Indicates not-yet-done for deflateInit2.
        /// </summary>
        public const int Z_OK = 0;


        /// <summary>
        /// Return code: End of stream.  Returned by UncompressStream.
        /// </summary>
        public const int Z_STREAM_END = 1;

        /// <summary>
        /// Return code: The input dictionary does not match the one used for compression.  This
        /// return value will be returned by UncompressStream if no call to <c>inflateSetDictionary</c> has 
        /// occurred.
        /// </summary>
        public const int Z_NEED_DICT = 2;


        /// <summary>
        /// Return code: There was an error with the stream - not enough data, not open and readable, etc.
        /// </summary>
        public const int Z_STREAM_ERROR = -2;


        /// <summary>
        /// Return code: There was some error trying to UncompressStream the .
        /// </summary>
        public const int Z_DATA_ERROR = -3;


        /// <summary>
        /// Return code: Stream too small.
        /// </summary>
        public const int Z_BUF_ERROR = -5;


        /// <summary> The buffer size to be used when working with compression or decompression.</summary>
        public const int WorkingBufferSizeDefault = 16384;

        /// <summary> The minimum buffer size to be used when working with compression or decompression.</summary>
        public const int WorkingBufferSizeMin = 1024;
    }


    enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }
}
