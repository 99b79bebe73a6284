/*
 * Contract with three calls: show, query availability, and ask whether callbacks are received.
 */
using UnityEngine;

public interface IAdColonyFactory 
{
	void Show();
	bool IsAvailable();
	bool ReceivesCallback();
}
