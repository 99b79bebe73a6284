using System.Collections;
using UnityEngine;

/// <summary>
/// Lives on WebSocketProxy's persistent object and steps the proxy's pump once per frame, so
/// replies that arrive on socket threads are handed to their callbacks on the main thread.
/// </summary>
public class WebSocketBehaviour : MonoBehaviour
{
    public IEnumerator AsynToSyncEnumerator;

    void Update()
    {
        if (AsynToSyncEnumerator != null)
            AsynToSyncEnumerator.MoveNext();
    }
}
