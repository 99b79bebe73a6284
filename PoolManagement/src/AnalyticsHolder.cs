/// <summary>
/// What an IGoogleAnalytics implementation keeps its state in. No code reads a member of it.
/// </summary>
public class AnalyticsHolder
{
}
