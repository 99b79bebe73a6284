/// <summary>
/// Dialog outcome: three buttons numbered 0 to 2, then Cancel as 3.
/// </summary>
public enum NativeDialogResult
{
	Button1 = 0,
	Button2,
	Button3,
	Cancel,
}
