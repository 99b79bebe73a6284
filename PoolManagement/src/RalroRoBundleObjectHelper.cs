/// <summary>
/// Checks on bundle object references.
/// </summary>
public static class RalroRoBundleObjectHelper
{
    /// <summary>
    /// True when the reference names an asset that its bundle lists (so Manifest is not null).
    /// </summary>
    public static bool IsValid(this RalroRoBundleObject bundleObject)
    {
        if ((object)bundleObject == null || string.IsNullOrEmpty(bundleObject.GUID))
        {
            return false;
        }
        if (!AssetBundles.Instance.Bundles.Exists(b => b.ID == bundleObject.BundleID))
        {
            return false;
        }
        return bundleObject.Manifest != null;
    }
}
