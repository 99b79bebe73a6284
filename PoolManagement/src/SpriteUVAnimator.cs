/*
 * Cycles through a sprite array on this object's UI Image or, if there is none, its
 * SpriteRenderer, advancing one frame per interval inside a coroutine. Awake finds the renderers,
 * Start sizes the looping index and the interval, and OnEnable and OnDisable start and stop the
 * loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple UV 2D sprite animation
/// </summary>
public class SpriteUVAnimator : MonoBehaviour
{
    // Used for uvscrolling;
    public Sprite[] Sprites;
    LoopingIndex uvcount;
    public float Speed;

    SpriteRenderer spriteRenderer;
    Image imageRenderer;

    float frameTime;
    Coroutine timing;

    void Awake()
    {
        spriteRenderer = spriteRenderer ?? GetComponent<SpriteRenderer>();
        imageRenderer = imageRenderer ?? GetComponent<Image>();
    }

    void Start()
    {
        uvcount.Capacity = Sprites.Length;
        // Speed is the time for one full pass. For example, Speed 2 with 8 sprites gives 0.25
        // seconds per frame.
        frameTime = Speed / Sprites.Length;
    }

    void OnEnable()
    {
        // Stopping any running loop first keeps only one coroutine advancing the index.
        if (timing != null) StopCoroutine(timing);
        timing = StartCoroutine(Timing());
    }
    void OnDisable()
    {
        if (timing != null) { StopCoroutine(timing); timing = null; }
    }

    public IEnumerator Timing()
    {
        while (true)
        {
            // The Image wins when both components exist.
            if (imageRenderer != null)
            {
                imageRenderer.sprite = Sprites[uvcount];
            }
            else
            {
                spriteRenderer.sprite = Sprites[uvcount];
            }
            yield return new WaitForSeconds(frameTime);
            uvcount.Next();
        }
    }
}
