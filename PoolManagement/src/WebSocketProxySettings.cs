/*
 * Protobuf-serialized websocket proxy settings: a list of URL and port entries and the index of
 * the selected one. An entry is valid only when both strings are non-empty, and CurrentEntry
 * returns null for an out-of-range index rather than throwing.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

[Serializable]
[ProtoContract]
public class WebSocketEntry
{
	/// <summary>
	/// Member numbers 1 and 2 here and 3 and 4 below identify fields in the serialized data, so
	/// changing them makes previously saved data read into the wrong fields.
	/// </summary>
	[ProtoMember(1)]
	public string URL;

	[ProtoMember(2)]
	public string Port;

	public bool IsValid
	{
		get
		{
			return !(string.IsNullOrEmpty(URL) || string.IsNullOrEmpty(Port));
		}
	}
}

[ProtoContract]
public class WebSocketProxySettings : ProxySettingsBase<WebSocketProxySettings>
{
	[ProtoMember(3)]
	public int SelectedEntry;

	[ProtoMember(4)]
	public List<WebSocketEntry> Entries = new List<WebSocketEntry>();

	public bool HasValidSetting
	{
		get
		{
			// Bounds are checked before indexing, so SelectedEntry of -1 or past the end is simply
			// not valid.
			return IsEnabled && Allowed && SelectedEntry >= 0 && SelectedEntry < Entries.Count && Entries[SelectedEntry].IsValid;
		}
	}
	
	public WebSocketEntry CurrentEntry
	{
		get
		{
			// Returns null for an empty list or a negative index, so callers must check before
			// reading URL or Port.
			return SelectedEntry >= 0 && SelectedEntry < Entries.Count ? Entries[SelectedEntry] : null;
		}
	}
}
