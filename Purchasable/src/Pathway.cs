/*
 * A behaviour with an index and open and close events; each event starts with a no-op handler, so
 * raising it never meets null.
 */
using System;

public class Pathway : RalroRoBehaviour
{
    public int  Index;

    public event Action<int> OnPathOpened = a => { };
    public event Action<int> OnPathClosed = a => { };

    private float previousProgress;
}
