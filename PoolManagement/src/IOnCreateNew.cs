/// <summary>
/// Hook interface with one method, OnCreateNew, taking no parameters and returning nothing.
/// </summary>
public interface IOnCreateNew
{
	void OnCreateNew();
}
