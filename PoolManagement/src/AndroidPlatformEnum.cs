/// <summary>
/// Android platform choice with two members: Google is pinned to 0 and Amazon follows as 1.
/// </summary>
public enum AndroidPlatformEnum
{
	Google = 0,
	Amazon,
}
