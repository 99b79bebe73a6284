/// <summary>
/// An index that wraps around within 0..Capacity-1, e.g. with Capacity 3, Next from 2 gives 0
/// and Set(-1) gives 2. With Capacity 0 it stays 0.
/// </summary>
public struct LoopingIndex
{
    private int value;
    private int capacity;

    public LoopingIndex(int capacity)
    {
        this.capacity = capacity;
        value = 0;
    }

    public int Capacity
    {
        get { return capacity; }
        set
        {
            capacity = value;
            Set(this.value);
        }
    }

    public void Set(int index)
    {
        if (capacity <= 0)
        {
            value = 0;
            return;
        }
        value = index % capacity;
        if (value < 0)
        {
            value += capacity;
        }
    }

    public void Next()
    {
        Set(value + 1);
    }

    public static implicit operator int(LoopingIndex index)
    {
        return index.value;
    }
}
