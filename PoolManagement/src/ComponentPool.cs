using UnityEngine;

/// <summary>
/// A fixed set of Capacity copies of Prefab, made under this object by Init and handed out in
/// turn by Get.
/// </summary>
public class ComponentPool<T> : MonoBehaviour where T : Component
{
    public T Prefab;
    public int Capacity;
    public T[] Container = new T[0];

    /// <summary>
    /// The element that Get handed out last.
    /// </summary>
    protected T previous;

    /// <summary>
    /// The element that Get hands out next.
    /// </summary>
    protected LoopingIndex index;

    public int Count
    {
        get { return Container.Length; }
    }

    /// <summary>
    /// Makes Capacity copies of Prefab as children of this object.
    /// </summary>
    public void Init()
    {
        Container = new T[Capacity];
        for (int i = 0; i < Capacity; i++)
        {
            Container[i] = Instantiate(Prefab, transform, false);
        }
        index = new LoopingIndex(Capacity);
    }

    public T Get()
    {
        previous = Container[index];
        index.Next();
        return previous;
    }

    /// <summary>
    /// Editor reset: the pool takes the elements already under this object.
    /// </summary>
    protected virtual void Reset()
    {
        Container = GetComponentsInChildren<T>(true);
        Capacity = Container.Length;
        index = new LoopingIndex(Capacity);
    }
}
