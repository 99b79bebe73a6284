/// <summary>
/// Hook interface with one method, OnLanguageChanged, taking no parameters and returning nothing.
/// </summary>
public interface IOnLanguageChanged
{
	void OnLanguageChanged();
}
