/*
 * Moves a blood effect horizontally away from the ArrowSpawner on each update callback. Reset
 * places it, starts the callback and plays the gore sound; movement stops when the token is
 * cancelled or the object is disabled.
 */
using CallbackManagement;
using UnityEngine;


// ReSharper disable once CheckNamespace
public class Blood : BaseBehaviour, ICallbackReceiver
{
    public const int MID_ON_UPDATE                      = 0;

    
    private Vector3 localPosition;
    private Vector3 direction;
    
    public JobCancellationToken OnUpdateToken;

    [CBMethod]
    private void OnUpdate()
    {
        // Skipped while the game is paused at timeScale 0, so the blood holds still.
        if (Time.timeScale>0)
        {
            localPosition.AddLocal(direction);
            this.cachedTransform.position = localPosition;
        }
    }

    public void Reset(Vector3 position)
    {
        localPosition=position;
        Vector3 center = ArrowSpawner.Instance.cachedTransform.position;
        // Matching the heights keeps the direction horizontal. Normalizing and multiplying by
        // MODIFIER gives a step of 0.01 units per update.
        center.y = position.y;
        this.direction = (position - center).normalized * PlayBalancer.MODIFIER;
        
        this.OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE);
        
        AudioManagerGenerated.Assets_SoundSFX_blood_gore01_wav.Play();
    }

    public void OnCallback(int methodID, float time)
    {
        OnUpdate();
    }

    public void FreeTokens()
    {
        OnUpdateToken.Cancel();
    }


    public void OnDisable()
    {
        OnUpdateToken.Cancel();
    }
}
