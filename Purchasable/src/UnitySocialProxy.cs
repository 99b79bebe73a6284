/*
 * Called automatically at startup; it checks Allowed in its settings, then takes no further
 * action.
 */
using UnityEngine;


public static class UnitySocialProxy {

    [RuntimeInitializeOnLoadMethod]
	public static void InitializePlugin() {
        if (Loader<UnitySocialProxySettings>.Instance.Allowed) {
        }
    }
}
