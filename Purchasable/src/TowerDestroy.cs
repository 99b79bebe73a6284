using UnityEngine;

/// <summary>
/// The tower's destruction when an enemy blows it up (GameControl.Explode): shows the effect
/// object of the destroy type (Effects[(int)type], if set) and plays the tower animation clip
/// named after the type.
/// </summary>
public class TowerDestroy : BaseBehaviour
{
    public Animation DestroyAnimation;
    public GameObject[] Effects = new GameObject[0];

    public void Play(TowerDestroyTypeEnum type)
    {
        if (type == TowerDestroyTypeEnum.None)
        {
            return;
        }
        int index = (int)type;
        if (Effects != null && index < Effects.Length && Effects[index] != null)
        {
            Effects[index].SetActive(false);
            Effects[index].SetActive(true);
        }
        if (DestroyAnimation != null)
        {
            DestroyAnimation.Play(type.ToString());
        }
    }
}
