/// <summary>
/// Contract exposing a single read-only boolean, ServerSide.
/// </summary>
public interface ILoader
{
	bool ServerSide { get; }
}
