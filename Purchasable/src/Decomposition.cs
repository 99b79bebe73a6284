/*
 * Plays an enemy's rot after death. The given animation is sampled at its end and the live model
 * is hidden. Flies are spawned for the whole sequence, and each object in States is then shown
 * alone for Interval seconds in turn. One delayed callback per step advances the index, and after
 * the last state the enemy is despawned.
 */
using UnityEngine;
using CallbackManagement;
using PoolManagement;

public class Decomposition : MonoBehaviour, ICallbackReceiver {

	public float Interval;
	public BaseEnemy Enemy;
	public GameObject[] States;
	public GameObject MainObject;
	public Animation Anim;
	public Transform CenterPoint;

	private string animName;

	public const int MID_MOVE_NEXT_STATE = 0;

	private int currentState;

	public JobCancellationToken MoveNextStateToken;

	public void StartDecomposition (string animationName) {
		Anim.SampleEnd(animationName);
		Initialize ();
		ApplyState ();
	}

	private void Initialize () {
		MainObject.SetActive(false);
		gameObject.SetActive(true);

		CorpseFlies.GetFly(CenterPoint.position, States.Length * Interval);
		for(int i = 0, imax = States.Length; i < imax; ++i){
			States[i].SetActive(false);
		}
		currentState = 0;
	}

	public void ApplyState () {
		// Example: with three states and an Interval of 2, the states change at 2 s and 4 s, and
		// the enemy despawns at 6 s.
		if(currentState < States.Length) {
			if(currentState > 0) {
				States[currentState - 1].SetActive(false);
			}
			States[currentState].SetActive(true);
			MoveNextStateToken = CallbackManager.DelayedCallback(this, MID_MOVE_NEXT_STATE, Interval, false, false);
		} else {
			// States must hold at least one entry, because this branch reads the entry before
			// currentState.
			States[currentState - 1].SetActive(false);
			Enemy.Despawn(false);
		}
	}

	[CBMethod]
	public void MoveNextState () {
		currentState++;
		ApplyState();
	}

	public void OnCallback (int methodID, float time) {
		MoveNextState();
	}

	public void FreeTokens () {
		MoveNextStateToken.Cancel();
	}

	public void OnDisable () {
		MoveNextStateToken.Cancel();
	}
}
