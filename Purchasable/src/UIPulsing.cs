/// <summary>
/// A UI element that pulses its scale while the component is enabled (see Pulse); disabling it
/// restores the element's size.
/// </summary>
public class UIPulsing : Pulse
{
}
