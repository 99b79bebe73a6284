/*
 * Two contracts: a download step returned as an IEnumerator, and a prebuild hook whose dictionary
 * is passed by reference, so the hook may replace it outright.
 */
using System.Collections;
using System.Collections.Generic;

public interface IAssetBundleDownloadingGUI
{
	IEnumerator DownloadAssetBundles();
}

public interface IAssetBundlePrebuilder
{
	void OnAssetbundlePrebuild(ref Dictionary<string, List<RalroRoBundleObject>> preProcessedAssets);
}
