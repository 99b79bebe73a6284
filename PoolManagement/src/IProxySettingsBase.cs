/// <summary>
/// Contract with a settable Enabled flag and a read-only Allowed flag.
/// </summary>
public interface IProxySettingsBase
{
	bool Enabled { get; set; }
	bool Allowed { get; }
}
