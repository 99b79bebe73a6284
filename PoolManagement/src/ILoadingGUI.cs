/*
 * Loading screen contract: an IEnumerator setup step, progress updates with a float and a name,
 * and an IEnumerator finish step.
 */
using System.Collections;

public interface ILoadingGUI
{
	IEnumerator Initialize();
	void OnProgressChanged(float progress, string name);
	IEnumerator OnFinish();
}
