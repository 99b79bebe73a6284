/*
 * Packs and unpacks byte arrays with GZip through in-memory streams, so Decompress restores what
 * Compress produced.
 */
using System.IO;
using System.IO.Compression;

/// <summary>
/// GZip packing of byte arrays.
/// </summary>
public static partial class ByteArrayExtension
{
    public static byte[] Compress(this byte[] data)
    {
        using (var output = new MemoryStream())
        {
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            {
                gzip.Write(data, 0, data.Length);
            }
            // Read only after the GZip stream is disposed, which writes its last block and footer;
            // MemoryStream.ToArray still works once closed.
            return output.ToArray();
        }
    }

    public static byte[] Decompress(this byte[] data)
    {
        using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
        using (var output = new MemoryStream())
        {
            // CopyTo grows output as it reads, since the unpacked length is unknown beforehand.
            input.CopyTo(output);
            return output.ToArray();
        }
    }
}
