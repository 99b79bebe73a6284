// Stand-in for WebAsync (a community Unity snippet that runs an HttpWebRequest without blocking a coroutine), written from the project's callers; it lives in Game because its RequestState does.
using System;
using System.Collections;
using System.Net;

/// <summary>
/// Starts the request's response asynchronously; GetResponse yields once per frame until it has
/// arrived. requestState then holds the response, or the error text.
/// </summary>
public class WebAsync
{
    public RequestState requestState = new RequestState();

    public bool isResponseCompleted { get; private set; }

    public IEnumerator GetResponse(HttpWebRequest request)
    {
        isResponseCompleted = false;
        requestState = new RequestState();
        requestState.webRequest = request;
        try
        {
            request.BeginGetResponse(OnResponse, requestState);
        }
        catch (Exception e)
        {
            requestState.errorMessage = e.Message;
            isResponseCompleted = true;
        }
        while (!isResponseCompleted)
        {
            yield return null;
        }
    }

    private void OnResponse(IAsyncResult result)
    {
        var state = (RequestState)result.AsyncState;
        try
        {
            state.webResponse = state.webRequest.EndGetResponse(result);
        }
        catch (Exception e)
        {
            state.errorMessage = e.Message;
        }
        isResponseCompleted = true;
    }
}
