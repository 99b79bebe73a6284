/// <summary>
/// Contract to create a texture entry from a path and id, optionally resized to width by height,
/// and to clean one up.
/// </summary>
public interface IFastTexture2DFactory
{
	void CreateFastTexture2D(string path, int uuid, bool resize, int width, int height);
	void CleanupFastTexture(FastTexture2DManager.FastTexture2D entry);
}
