/// <summary>
/// Contract that displays a NativeDialog passed in by the caller.
/// </summary>
public interface INativeDialogFactory 
{
	void DisplayDialog(NativeDialog dialog);
}
