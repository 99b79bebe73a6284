/*
 * Internal four-state enum tracking deflate block progress through to a finished stream.
 */
namespace Pathfinding.Ionic.Zlib
{
    internal enum BlockState
    {
        NeedMore,
        BlockDone,
        FinishStarted,
        FinishDone
    }
}
