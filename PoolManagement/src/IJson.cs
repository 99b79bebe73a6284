/// <summary>
/// Generic contract whose single method returns a JSON string.
/// </summary>
public interface IJson<T> 
{
	string ToJson();
}
