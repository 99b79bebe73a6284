/*
 * Deactivates its game object on enable unless the given tutorial is completed.
 */
using UnityEngine;

public class TutorialBlocker : BaseBehaviour
{
    public int BlockedTillTutorialID;

    public void OnEnable()
    {
        if (!TinyData.IsTutorialCompleted(BlockedTillTutorialID))
        {
            gameObject.SetActive(false);
        }
    }
}
