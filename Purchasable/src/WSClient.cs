using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// One websocket connection to the game's server (WebSocketProxy.WSUrl). Requests are sent one at a
/// time in the order they were queued; the connection is opened on the first request and again
/// after it is lost.
///
/// Wire format (binary messages): a request is the header bytes, then each part as a 4-byte
/// big-endian length and its bytes. A reply is one code byte (WSResponseCodeEnum), then its parts
/// framed the same way. Multipart replies are passed on and the request keeps waiting; OK or
/// ServerError ends it. Callbacks run on the main thread through WebSocketProxy.AsyncToSyncInvoke.
/// </summary>
public class WSClient
{
    private const int TimeoutMilliseconds = 30000;

    private class Request
    {
        public Action<WSCallback> Callback;
        public byte[] Payload;
    }

    private readonly string url;
    private readonly object sync = new object();
    private readonly Queue<Request> queue = new Queue<Request>();
    private bool working;
    private ClientWebSocket socket;

    public WSClient()
    {
        // Read here, on the main thread, because the settings are not read from socket threads.
        url = WebSocketProxy.WSUrl;
    }

    /// <summary>
    /// Requests queued or in flight; the request being answered still counts.
    /// </summary>
    public int RemainingMessageCount
    {
        get
        {
            lock (sync)
            {
                return queue.Count;
            }
        }
    }

    public void Enqueue(Action<WSCallback> callback, byte[] header, byte[][] messages)
    {
        var request = new Request { Callback = callback, Payload = Pack(header, messages) };
        lock (sync)
        {
            queue.Enqueue(request);
            if (working)
                return;
            working = true;
        }
        Task.Run(Work);
    }

    private async Task Work()
    {
        for (;;)
        {
            Request request;
            lock (sync)
            {
                if (queue.Count == 0)
                {
                    working = false;
                    return;
                }
                request = queue.Peek();
            }

            await Process(request);

            lock (sync)
            {
                queue.Dequeue();
            }
        }
    }

    private async Task Process(Request request)
    {
        try
        {
            using (var timeout = new CancellationTokenSource(TimeoutMilliseconds))
            {
                if (socket == null || socket.State != WebSocketState.Open)
                {
                    Close();
                    socket = new ClientWebSocket();
                    await socket.ConnectAsync(new Uri(url), timeout.Token);
                }

                await socket.SendAsync(new ArraySegment<byte>(request.Payload), WebSocketMessageType.Binary, true, timeout.Token);

                for (;;)
                {
                    WSCallback reply = Unpack(await Receive(timeout.Token));
                    Deliver(request.Callback, reply);
                    if (reply.code != WSResponseCodeEnum.Multipart)
                        return;
                }
            }
        }
        catch (Exception e)
        {
            WebSocketProxy.LogSync("WSClient " + url + ": " + e.Message);
            Close();
            Deliver(request.Callback, new WSCallback(WSResponseCodeEnum.ServerError, null));
        }
    }

    private void Close()
    {
        if (socket != null)
        {
            socket.Dispose();
            socket = null;
        }
    }

    private static void Deliver(Action<WSCallback> callback, WSCallback reply)
    {
        if (callback != null)
            WebSocketProxy.AsyncToSyncInvoke(() => callback(reply));
    }

    private async Task<byte[]> Receive(CancellationToken token)
    {
        var buffer = new byte[8192];
        using (var message = new MemoryStream())
        {
            for (;;)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                if (result.MessageType == WebSocketMessageType.Close)
                    throw new IOException("the server closed the connection");
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                    return message.ToArray();
            }
        }
    }

    private static byte[] Pack(byte[] header, byte[][] messages)
    {
        using (var stream = new MemoryStream())
        {
            if (header != null)
                stream.Write(header, 0, header.Length);
            if (messages != null)
            {
                foreach (byte[] part in messages)
                {
                    int length = part == null ? 0 : part.Length;
                    stream.WriteByte((byte)(length >> 24));
                    stream.WriteByte((byte)(length >> 16));
                    stream.WriteByte((byte)(length >> 8));
                    stream.WriteByte((byte)length);
                    if (length > 0)
                        stream.Write(part, 0, length);
                }
            }
            return stream.ToArray();
        }
    }

    private static WSCallback Unpack(byte[] reply)
    {
        if (reply.Length == 0)
            throw new InvalidDataException("empty reply");

        var args = new List<WSArgument>();
        int offset = 1;
        while (offset < reply.Length)
        {
            if (offset + 4 > reply.Length)
                throw new InvalidDataException("broken reply");
            int length = (reply[offset] << 24) | (reply[offset + 1] << 16) | (reply[offset + 2] << 8) | reply[offset + 3];
            offset += 4;
            if (length < 0 || offset + length > reply.Length)
                throw new InvalidDataException("broken reply");
            var part = new byte[length];
            Array.Copy(reply, offset, part, 0, length);
            args.Add(new WSArgument(part));
            offset += length;
        }
        return new WSCallback((WSResponseCodeEnum)reply[0], args);
    }
}
