/*
 * Property attribute carrying on and off labels, defaulting to "Enabled" and "Disabled".
 */
using UnityEngine;

public class ToggleAttribute : PropertyAttribute {
    public string OnLabel = "Enabled";
    public string OffLabel = "Disabled";
}
