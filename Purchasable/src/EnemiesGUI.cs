/*
 * A remaining-enemies counter. Init shows the icon and sets both the total and the current count.
 * Each assignment to EnemyCounter redraws the text through FormatString, with the count as
 * argument 0 and the total as argument 1.
 */
using RalroRo;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

public class EnemiesGUI : RalroRoSingleton<EnemiesGUI>
{
    public GameObject Icon;
    int maxEnemy;
    int enemyCounter;
    public Text CounterText;
    public string FormatString;

    public int EnemyCounter
    {
        get { return enemyCounter; }
        set
        {
            enemyCounter = value;
            UpdateGUI();
        }
    }

    public void UpdateGUI()
    {
        CounterText.text = string.Format(FormatString, enemyCounter, maxEnemy);
    }

    public static void Init(int enemyCount)
    {
        RalroRoSingleton<EnemiesGUI>.Instance.Icon.SetActive(true);
        RalroRoSingleton<EnemiesGUI>.Instance.maxEnemy = enemyCount;
        // maxEnemy is set first, and this goes through the property so the text is redrawn with
        // the new total.
        RalroRoSingleton<EnemiesGUI>.Instance.EnemyCounter = enemyCount;
    }
}
