using UnityEngine;
using System.Collections.Generic;

// Allows us to use SpriteRenderer in our script
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteRotator : MonoBehaviour
{
    private int currentIndex;
    public List<Sprite> Sprites;
    // The SpriteRenderer
    public SpriteRenderer SRenderer;
    // The delay in between changes
    public float Delay;

    /// <summary>
    /// The method is invoked by name, so renaming ChangeSprite stops the cycle. It only starts if
    /// Sprites already has entries at Awake. Delay is both the first wait and the repeat interval.
    /// </summary>
    public void Awake()
    {
        if (Sprites.Count > 0) {
            InvokeRepeating("ChangeSprite",Delay, Delay);
        }
    }

    void ChangeSprite()
    {
        // Set the sprite renderer's current sprite to one of the sprites in the array
        SRenderer.sprite = Sprites[currentIndex];
        currentIndex = currentIndex.IncrementCeil(Sprites.Count - 1); 
    }
}
