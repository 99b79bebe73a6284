/*
 * Flies a star from where it is to Target's current position while scaling it from 1.25 to 2.25. A
 * CallbackManager periodic job drives it through OnCallback, sending MID_MOVE_STAR with a fraction
 * for each step and MID_MOVE_STAR_END when done. On arrival the star becomes a child of Target,
 * shows Effect and runs the optional finish action. VictoryGUI calls Reparent and then StartMove,
 * and uses ForceFinish to land stars early.
 */
using System;
using CallbackManagement;
using RalroRo.Extensions;
using UnityEngine;

public class VictoryStarGUI : BaseBehaviour, ICallbackReceiver {
    private const float START_SCALE_VALUE = 1.25f;
    private const float END_SCALE_VALUE = 2.25f;
    private static Vector3 startScale = new Vector3(START_SCALE_VALUE, START_SCALE_VALUE, START_SCALE_VALUE);
    private static Vector3 endScale = new Vector3(END_SCALE_VALUE, END_SCALE_VALUE, END_SCALE_VALUE);

    public const int MID_MOVE_STAR = 0;
    public const int MID_MOVE_STAR_END = 1;

    public Transform Target;
    public GameObject Effect;

    private Vector3 startPosition;
    private Vector3 endPosition;
    private bool isFinished;
    private Action finishAction;

    public JobCancellationToken MoveStarToken;

    public void Reparent() {
        // Keeps the world position so the star leaves its layout parent without jumping.
        cachedTransform.SetParent(VictoryGUI.Instance.cachedTransform, true);
    }

    public void StartMove(float delay, Action action = null) {
        isFinished = false;
        startPosition = cachedTransform.position;
        endPosition = Target.position;
        finishAction = action;
        MoveStarToken = CallbackManager.PeriodicCallback(this, MID_MOVE_STAR, MID_MOVE_STAR_END, delay, true);
    }

    [CBMethod]
    void MoveStar(float f) {
        // Target's position is read at every step, so f 1 lands on the target even if it has
        // moved.
        cachedTransform.position = Vector3.Lerp(startPosition, Target.position, f);
        cachedTransform.localScale = Vector3.Lerp(startScale, endScale, f);
    }

    [CBMethod(false)]
    public void MoveStarEnd() { 
        // isFinished is set first, so a later ForceFinish does nothing.
        isFinished = true;
        cachedTransform.position = Target.position;
        cachedTransform.localScale = endScale;
        cachedTransform.SetParent(Target, true);
        Effect.SetActive(true);
        if (finishAction != null) { finishAction(); }
    }

    public void ForceFinish() {
        if(!isFinished) {
            MoveStarToken.Cancel();
            MoveStarEnd();
        }
    }

    public void OnCallback(int methodID, float time) {
        if (methodID == MID_MOVE_STAR) {
            MoveStar(time);
        } else {
            // Any id other than MID_MOVE_STAR is treated as the end of the move.
            MoveStarEnd();
        }
    }

    public void FreeTokens() {
        MoveStarToken.Cancel();
    }

    public void OnDisable() {
        MoveStarToken.Cancel();
    }
}
