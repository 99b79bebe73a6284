/*
 * Holds a WebRequest, its WebResponse and an error message, all null until assigned.
 */
using System.Net;

public class RequestState
{
    public WebRequest webRequest;
    public WebResponse webResponse;
    public string errorMessage;

    public RequestState()
    {
        webRequest = null;
        webResponse = null;
        errorMessage = null;
    }   
}
