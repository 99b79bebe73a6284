/// <summary>
/// Contract with one parameterless void method, PerformCrash.
/// </summary>
public interface ICrashLogFactory
{
	void PerformCrash();
}
