// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, FB.Canvas, result interfaces, delegates): written from FacebookProxy.cs. It initialises, never logs in: login, Graph, request and payment calls answer with an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public enum OGActionType
    {
        SEND,
        ASKFOR
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
    }

    // One result type for every call: the stand-in only ever answers with an error.
    class ErrorResult : ILoginResult, IGraphResult, IAppRequestResult, IPayResult
    {
        public ErrorResult(string error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
            ResultDictionary = new Dictionary<string, object>();
            RawResult = "{\"error\":\"" + error + "\"}";
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
    }

    public static class FB
    {
        const string NoFacebook = "Facebook is not available in this build";

        public static bool IsInitialized { get; private set; }

        // Nobody can log in here.
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        /// <summary>
        /// The callback runs before Init returns and onHideUnity is never called, whereas the SDK
        /// finishes initialising asynchronously and calls onHideUnity when its overlays hide or
        /// show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Debug.Log("FB stand-in: initialised (login is not available)");
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback, true);
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer(callback, false);
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Answer(callback, false);
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Answer(callback, false);
        }

        static void Answer<T>(FacebookDelegate<T> callback, bool cancelled) where T : IResult
        {
            if (callback != null)
                callback((T)(IResult)new ErrorResult(NoFacebook, cancelled));
        }

        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                Answer(callback, false);
            }
        }
    }
}
