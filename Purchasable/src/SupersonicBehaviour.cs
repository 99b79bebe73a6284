using UnityEngine;

/// <summary>
/// Sits beside SupersonicEvents on SupersonicProxy's persistent object and tells the ads SDK when
/// the application is paused and resumed, as the SDK asks.
/// </summary>
public class SupersonicBehaviour : MonoBehaviour
{
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
            Supersonic.Agent.onPause();
        else
            Supersonic.Agent.onResume();
    }
}
