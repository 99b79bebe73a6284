/*
 * Contract supplying tracking identity, app name and version, connectivity state, a holder, and
 * two URL send overloads, one carrying a byte body.
 */
using UnityEngine;

public interface IGoogleAnalytics
{
	string TrackingID { get; }
	string AppName { get; }
	string AppVersion { get; }
	bool IsInternetAvailable { get; }
	AnalyticsHolder Holder { get; }
	void Send(string url);
	void Send(string url, byte[] content);
}
