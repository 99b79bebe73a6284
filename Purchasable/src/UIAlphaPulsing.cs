using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pulses the alpha of the graphic on this object between AlphaLow and AlphaHigh while enabled
/// (e.g. the in-game danger overlay); SetAlpha sets it directly, e.g. to hide it when stopped.
/// </summary>
public class UIAlphaPulsing : RalroRoBehaviour
{
    public float AlphaLow = 0f;
    public float AlphaHigh = 1f;
    public float Speed = 3f;
    public bool Unscaled;

    private Graphic graphic;

    public void Update()
    {
        // |sin| runs low, high, low every π/Speed seconds, as Pulse does for the scale.
        float t = Mathf.Abs(Mathf.Sin((Unscaled ? Time.unscaledTime : Time.time) * Speed));
        SetAlpha(Mathf.Lerp(AlphaLow, AlphaHigh, t));
    }

    public void SetAlpha(float alpha)
    {
        if (graphic == null)
            graphic = GetComponent<Graphic>();
        if (graphic == null)
            return;
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
