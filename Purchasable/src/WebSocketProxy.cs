/*
 * Sends byte messages through a pool of WebSocket clients and brings their results back to Unity's
 * main thread. Before the first scene loads, the singleton is registered as
 * NetworkHandler.Instance. After it loads, a persistent WebSocketBehaviour is created, and sending
 * is enabled only when the loaded settings are valid. Until then every Send answers at once with
 * ServerError. Other threads queue work through AsyncToSyncInvoke, and the behaviour's enumerator
 * runs that work once per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebSocketProxy : INetworkHandler
{
    public const byte MethodIdClassBackup = 1;
    public const byte MethodIdLogin = 6;
    public const byte MethodIdSetUserName = 5;
    /// <summary>
    /// Caps the pool at ten clients; after that GetClient reuses the least busy client even while
    /// it still has queued messages.
    /// </summary>
    private const int PoolThreshold = 10;
    public static WebSocketProxy s_Instance;

    public static WebSocketProxy Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new WebSocketProxy();

            return s_Instance;
        }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void AssignInstance()
    {
        Debug.Log($"Register WebSocket Instance as NetworkHandler.");
        // The proxy is registered even when the settings later prove invalid; in that case its
        // sends fail with ServerError.
        NetworkHandler.Instance = Instance;
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void InitializePlugin()
    {
        if(Loader<WebSocketProxySettings>.Instance.HasValidSetting)
        {
            InitializeCallbackObject();
            // Initialized is set only after the pump object exists, so sends are accepted only
            // once there is a runner for queued callbacks.
            Initialized = true;
        }
    }
    
    private static readonly object s_AsyncActionsLock = new object();
    private static List<Action> s_AsyncActions;
    private static List<Action> AsyncActions
    {
        get
        {
            return s_AsyncActions ?? (s_AsyncActions = new List<Action>());
        }
    }

    private static GameObject WSObject;
    private static WebSocketBehaviour WSBehaviour;
    private static bool Initialized = false;
    
    private static void InitializeCallbackObject()
    {
        WSObject = new GameObject("WebSocketController");
        // Keeps the object that holds the pump enumerator alive across scene changes.
        GameObject.DontDestroyOnLoad(WSObject);
        WSBehaviour = WSObject.AddComponent<WebSocketBehaviour>();
        WSBehaviour.AsynToSyncEnumerator = AsyncToSyncInvokeEnumerator();
    }
    
    /// <summary>
    /// Pump for work queued from background threads, run once per frame; each pass takes every
    /// queued action and empties the list, then invokes the taken actions in order.
    /// </summary>
    static IEnumerator AsyncToSyncInvokeEnumerator()
    {
        for (;;)
        {
            Action[] pending;
            lock (s_AsyncActionsLock)
            {
                pending = AsyncActions.ToArray();
                // Actions added after this point stay queued for the next pass.
                AsyncActions.Clear();
            }

            // A null entry is logged instead of invoked, so the rest of the pass still runs.
            for(int i = 0; i < pending.Length; ++i)
                if(pending[i] != null)
                    pending[i].Invoke();
                else
                    Debug.LogError("null message, wtf");

            yield return null;
        }
    }
    public static void LogSync(string logMessage)
    {
        AsyncToSyncInvoke(()=> { Debug.Log(logMessage); }); 
    }
    /// <summary>
    /// Adds to the list under its lock; the action runs only on a later pump pass.
    /// </summary>
    public static void AsyncToSyncInvoke(Action action)
    {
        lock (s_AsyncActionsLock)
        {
            AsyncActions.Add(action);
        }
    }




    #region IMPLEMENTATION

    private static byte[] s_ClassBackupHeader;
    private static byte[] ClassBackupHeader
    {
        get
        {
            if (s_ClassBackupHeader == null)
                s_ClassBackupHeader = new byte[1] { MethodIdClassBackup };

            return s_ClassBackupHeader;
        }
    }

    private static System.Text.Encoding s_encoder;

    private static System.Text.Encoding encoder
    {
        get
        {
            return s_encoder ?? (s_encoder = System.Text.Encoding.UTF8);
        }
    }

    public static string WSUrl
    {
        get
        {
            return string.Format("ws://{0}:{1}", Loader<WebSocketProxySettings>.Instance.CurrentEntry.URL, Loader<WebSocketProxySettings>.Instance.CurrentEntry.Port);
        }
    }
    
    public static byte[] Encode(string s)
    {
        return encoder.GetBytes(s);
    }
    
    private static Dictionary<string, byte[]> s_ClassNames;
    private static Dictionary<string, byte[]> ClassNames
    {
        get
        {
            return s_ClassNames ?? (s_ClassNames = new Dictionary<string, byte[]>());
        }
    }
    /// <summary>
    /// Caches the UTF-8 bytes for each class name, so repeated backups of one class reuse a single
    /// array.
    /// </summary>
    public static byte[] GetClassNameAsByteArray(string className)
    {
        byte[] byteArray;
        if( !ClassNames.TryGetValue(className, out byteArray))
        {
            byteArray = encoder.GetBytes(className);
            ClassNames.Add(className, byteArray);
        }

        return byteArray;
    }

    private static List<WSClient> s_ClientPool;
    public static List<WSClient> ClientPool
    {
        get
        {
            return s_ClientPool ?? (s_ClientPool = new List<WSClient>());
        }
    }

    public static WSClient GetClient()
    {
        // Negating the remaining count makes MaxValue pick the client with the fewest pending
        // messages.
        WSClient newClient = ClientPool.MaxValue(p => -p.RemainingMessageCount);
        // Because && binds tighter than ||, a client is created when the pool is empty, or when
        // the least busy client still has pending messages and the pool holds fewer than
        // PoolThreshold clients.
        if (newClient == null || newClient.RemainingMessageCount > 0 && PoolThreshold > ClientPool.Count)
        {
            newClient = new WSClient();
            ClientPool.Add(newClient);
        }
        
        return newClient;
    }

    public static void Send(WSClient client, Action<WSCallback> callback, byte[] header, params byte[][] messages)
    {
        if (Initialized)
        {
            client.Enqueue(callback, header, messages);
        }
        else
        {
            // When not initialized, the callback runs synchronously on the caller's thread with no
            // arguments.
            callback(new WSCallback(WSResponseCodeEnum.ServerError, null));
        }
    }

    public static void Send(Action<WSCallback> callback, byte[] header, params byte[][] messages)
    {
        if (Initialized)
        {
            WSClient newClient = GetClient();
            newClient.Enqueue(callback, header, messages);
        }
        else
        {
            callback(new WSCallback(WSResponseCodeEnum.ServerError, null));
        }
    }

    public static void SendClassBackup(Action<WSCallback> callback, string userID, byte serializationType, string className, byte[] classData, string time)
    {
        // The parts go in this order: user ID, one serialization-type byte, class name, class
        // data, time; the strings are UTF-8.
        Send(callback, ClassBackupHeader, encoder.GetBytes(userID), new byte[1] { serializationType }, GetClassNameAsByteArray(className), classData, encoder.GetBytes(time));
    }
    
    public static void SendUserName(Action<WSCallback> callback, string username)
    {
        Send(callback, new byte[1] { MethodIdSetUserName }, encoder.GetBytes(username));
    }

    #endregion IMPLEMENTATION


    #region INetworkHandler

    public void Send(Action<NetworkResponse> callback, byte[] header, params byte[][] messages)
    {
        WebSocketProxy.Send(result =>
        {
            NetworkResponse response = new NetworkResponse();
            // Both Multipart and OK count as success; any other code leaves Success false.
            response.Success = (result.code == WSResponseCodeEnum.Multipart || result.code == WSResponseCodeEnum.OK);
            // Only the first argument is copied; with no arguments, Data and RawData keep their
            // defaults.
            if(result.args != null && result.args.Count > 0)
            {
                response.Data = result.args[0].Data;
                response.RawData = result.args[0].RawData;
            }


            // The callback is optional here, while the static Send overloads call theirs without a
            // null check.
            if (callback != null)            
                callback(response);            
        }, header, messages);
    }
    #endregion
}
