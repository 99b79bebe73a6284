/*
 * Contract that maps an integer bundle ID to an array of bundle objects.
 */
using RalroRo;

public interface IAssetBundleCreator
{
	RalroRoBundleObject[] GetAssetBundleObjects(int bundleID);
}
