/*
 * Send contract taking a response callback, header bytes and any number of message arrays, reached
 * through one static settable instance.
 */
using System;

public interface INetworkHandler
{
	void Send(Action<NetworkResponse> callback, byte[] header, params byte[][] messages);
}

public static class NetworkHandler
{
	public static INetworkHandler Instance;
}
