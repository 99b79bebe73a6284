/*
 * Runs at startup and reads the Allowed setting, but takes no further action.
 */
using UnityEngine;


public static class UnityAdsProxy {

    [RuntimeInitializeOnLoadMethod]
	public static void InitializePlugin() {
        if (Loader<UnityAdsProxySettings>.Instance.Allowed) {
        }
    }
}
