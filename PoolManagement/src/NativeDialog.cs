/// <summary>
/// The description of a native dialog handed to INativeDialogFactory.DisplayDialog. No code
/// reads a member of it.
/// </summary>
public class NativeDialog
{
}
