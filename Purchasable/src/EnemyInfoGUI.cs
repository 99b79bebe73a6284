/*
 * A numbered circle badge. Setting CurrentNumber updates the text and deactivates the object at
 * zero; a later nonzero value does not reactivate it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyInfoGUI : RalroRoBehaviour {

    public RuntimeImage CircleImage;
    public Text CircleText;
    int currentNumber;

    public int CurrentNumber
    {
        get
        {
            return currentNumber;
        }
        set
        {
            currentNumber = value;
            CircleText.text = currentNumber.ToStringFast();
            if (currentNumber == 0)
            {
                cachedGameObject.SetActive(false);
            }
        }
    }
}
