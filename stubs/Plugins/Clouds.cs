// Stand-in for the Clouds library: only Clouds.Range is named (by an alias in BaseEnemy.cs that nothing uses).

namespace Clouds
{
    /// <summary>
    /// Carries no members: nothing uses it.
    /// </summary>
    public struct Range
    {
    }
}
