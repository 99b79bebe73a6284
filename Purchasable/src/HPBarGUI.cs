/*
 * Pooled health bars placed on the game GUI's default canvas. Spawn takes a bar from the object
 * pool, points its follower at a target transform, fills it to the given maximum and adds it to
 * the static Instances list. Despawn returns the bar through its pool handle and drops it from
 * that list, so HideAll and ShowAll act on the bars that are currently spawned. The fill is the
 * bar's horizontal scale, recomputed whenever CurrentHP is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using RalroRo;
using RalroRo.Attributes;
using System.Collections.Generic;

using PoolManagement;

public class HPBarGUI : RalroRoBehaviour, IPoolEvents
{
    /// <summary>
    /// Registry of live bars: Spawn adds to it and Despawn removes from it.
    /// </summary>
    public static List<HPBarGUI> Instances = new List<HPBarGUI>();
    public static void HideAll()
    {
        int count = Instances.Count;
        for (int i = 0; i < count; i++)
        {
            Instances[i].cachedGameObject.SetActive(false);
        }
    }

    public static void ShowAll()
    {
        int count = Instances.Count;
        for (int i = 0; i < count; i++)
        {
            Instances[i].cachedGameObject.SetActive(true);
        }
    }

    public static HPBarGUI Spawn(Transform hpTransform, float maxHP)
    {
        return Spawn(hpTransform, maxHP, Color.red);
    }

    public static HPBarGUI Spawn(Transform hpTransform, float maxHP, Color color)
    {
        HPCanvas = GameGUI.Instance.DefaultCanvas;
        HPBarGUI instance = ObjectPool.SpawnUI<HPBarGUI>("GUI/Menu/HPBar", HPCanvas.transform, hpTransform.position, Quaternion.identity);
        instance.Follower.FollowTransform = hpTransform;
        // MaxHP must be set before CurrentHP because the CurrentHP setter rescales the bar from
        // CurrentHP / MaxHP; in this order a new bar starts at a ratio of 1.
        instance.MaxHP = maxHP;
        instance.CurrentHP = maxHP;
        instance.BarImageColor = color;
        // The first sibling is drawn first, so the bar renders behind the canvas's other children.
        instance.RT.SetAsFirstSibling();
        Instances.Add(instance);
        return instance;
    }

    public static void Despawn(HPBarGUI instance)
    {
        if (instance != null)
        {
            instance.pooledObject.Despawn(false);
            Instances.Remove(instance);
        }
    }

    private static Canvas HPCanvas;
    public RectTransform RT;
    public Transform HPTransform;
    public float MaxHP;
    public float CurrentHP
    {
        get
        {
            return currentHP;
        }
        set
        {
            currentHP = value;
            Recalculate();
        }
    }

    public Color BarImageColor
    {
        set
        {
            BarImage.color = value;
        }
    }

    float currentHP;
    float Percentage
    {
        get
        {
            return CurrentHP / MaxHP;
        }
    }

    public RuntimeImage BarImage;
    public UIWorldFollower Follower;
    public RectTransform Bar;

    private void Recalculate()
    {
        // Only the X scale changes: a CurrentHP of 25 with a MaxHP of 100 gives 0.25, which
        // shrinks the bar toward its pivot.
        Bar.localScale = Bar.localScale.SetX(Percentage);
    }

    public void Hide()
    {
        cachedGameObject.SetActive(false);
    }

    public void Show()
    {
        cachedGameObject.SetActive(true);
    }

    PooledObjectBase pooledObject;
    /// <summary>
    /// Pool callback that stores the handle Despawn later uses to return the bar.
    /// </summary>
    public void Reset(PooledObjectBase po)
    {
        pooledObject = po;
    }

    public void Free()
    {
    }
}
