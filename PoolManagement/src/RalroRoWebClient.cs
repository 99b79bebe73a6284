using System;
using System.Net;

/// <summary>
/// Represents a WebClient class specialized in handling downloads/uploads from a web service. This class
/// is adecured in that it contains all the handling to request a web service and call a callback once the process
/// has completed. Internally uses a callback to complete its process, thus it is recommended to use
/// the created instance for each download (do not call multiple Download methods in the same client,
/// check <see cref="RalroRoWebRequest"/> for a process handler.
/// </summary>
public class RalroRoWebClient : WebClient
{
    /// <summary>
    /// True when the download/upload is complete
    /// </summary>
    public bool IsDone;

    /// <summary>
    /// Response from the webservice request
    /// </summary>
    public string Response;

    /// <summary>
    /// The amount of bytes received from the service AKA current progress
    /// </summary>
    public long bytesReceived;

    /// <summary>
    /// The amount of bytes to be received AKA total progress
    /// </summary>
    public long totalBytes;

    /// <summary>
    /// Data of the last download operation
    /// </summary>
    public byte[] data;

    /// <summary>
    /// Error in the operation, if any
    /// </summary>
    public Exception error = null;

    /// <summary>
    /// Calculates the progress of an operation by casting to float the result of bytesReceived/ totalBytes
    /// </summary>
    /// <value>The progress.</value>
    public float progress
    {
        get
        {
            if (totalBytes > 0)
            {
                // For example, 512 of 2048 bytes gives 0.25. WebClient reports -1 total bytes when
                // the server sends no length, so progress stays 0 in that case.
                return (float)(bytesReceived / (float)totalBytes);
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Returns a System.Net.HttpWebRequest object for the specified resource.
    /// </summary>
    /// <returns>
    /// A new System.Net.HttpWebRequest object for the specified resource.
    /// </returns>
    /// <param name="address">A System.URi object that identifies the resource to request.</param>
    protected override WebRequest GetWebRequest(Uri address)
    {
        //Get the pre assigned web request
        HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
        //Set this to decompress automatically gzip
        request.AutomaticDecompression = DecompressionMethods.GZip;
        // The cast requires an http or https address. Gzip responses arrive already decompressed
        // in data and Response.
        return request;
    }

    /// <summary>
    /// Disposes the specified release_all.
    /// </summary>
    /// <param name="release_all">If set to <c>true</c> release_all.</param>
    protected override void Dispose(bool release_all)
    {
        base.Dispose(release_all);
        // Downloaded data and the error are cleared on dispose, so read them before disposing.
        data = null;
        error = null;
    }

    /// <summary>
    /// Uploads the string.
    /// </summary>
    /// <param name="address">The web url</param>
    /// <param name="method">The method</param>
    /// <param name="data">Data.</param>
    public void UploadStringAsync(string address, string method, string data)
    {
        // Each call adds another handler. After the first upload completes the client disposes
        // itself, so use one instance per upload.
        UploadStringCompleted += (sender, args) =>
        {
            Response = args.Error == null ? args.Result : null;
            IsDone = true;
            Dispose();
            error = args.Error;
        };
        UploadStringAsync(new Uri(address), method, data);
    }

    /// <summary>
    /// Downloadfile from the specified address
    /// </summary>
    /// <param name="address">The web url</param>

    public void Download(string address)
    {
        // State is reset before starting. The event handlers, however, accumulate across calls, so
        // one Download per instance is expected.
        IsDone = false;
        error = null;
        DownloadProgressChanged += (object sender, DownloadProgressChangedEventArgs e) =>
        {
            totalBytes = e.TotalBytesToReceive;
            bytesReceived = e.BytesReceived;
        };
        DownloadDataCompleted += (object sender, DownloadDataCompletedEventArgs e) =>
        {
            // IsDone becomes true on failure and cancellation too. Check error before using data.
            IsDone = true;
            error = e.Error;
            data = e.Error == null ? e.Result : null;
        };
        DownloadDataAsync(new Uri(address));
    }

    /// <summary>
    /// Downloads the apolication URL to a string
    /// </summary>
    /// <param name="address">Address.</param>
    public void DownloadString(string address)
    {
        // This call is synchronous and blocks the calling thread. The response is only logged, not
        // stored.
        UnityEngine.Debug.Log(base.DownloadString(new Uri(address)));
    }
}
