using System.Collections.Generic;
using System.Text;

/// <summary>
/// The reply code is the first byte of every server reply. Multipart means more replies to the
/// same request follow; OK and ServerError end the request.
/// </summary>
public enum WSResponseCodeEnum : byte
{
    OK = 0,
    Multipart = 1,
    ServerError = 2,
}

/// <summary>
/// One part of a server reply: the raw bytes and the same bytes read as UTF-8 text.
/// </summary>
public class WSArgument
{
    public readonly byte[] RawData;

    private string data;

    public WSArgument(byte[] rawData)
    {
        RawData = rawData;
    }

    public string Data
    {
        get
        {
            if (data == null && RawData != null)
                data = Encoding.UTF8.GetString(RawData);
            return data;
        }
    }
}

/// <summary>
/// What a request's callback receives: the reply code and the reply's parts. A reply made on this
/// side (no connection, no valid setting) has no parts: args is null.
/// </summary>
public class WSCallback
{
    public readonly WSResponseCodeEnum code;

    public readonly List<WSArgument> args;

    public WSCallback(WSResponseCodeEnum code, List<WSArgument> args = null)
    {
        this.code = code;
        this.args = args;
    }

    public bool Success
    {
        get { return code == WSResponseCodeEnum.OK || code == WSResponseCodeEnum.Multipart; }
    }
}
