using UnityEngine;

/// <summary>
/// Textures loaded through a native fast-texture plugin (IFastTexture2DFactory). No plugin is
/// built into this player, so Factory stays null until one is set, and entries only hold what
/// was loaded.
/// </summary>
public static class FastTexture2DManager
{
    public class FastTexture2D
    {
        public Texture2D Texture;
    }

    public static IFastTexture2DFactory Factory;

    /// <summary>
    /// Hands the entry to the plugin for release and drops its texture.
    /// </summary>
    public static void CleanupFastTexture(FastTexture2D entry)
    {
        if (entry == null)
        {
            return;
        }
        if (Factory != null)
        {
            Factory.CleanupFastTexture(entry);
        }
        if (entry.Texture != null)
        {
            Object.Destroy(entry.Texture);
            entry.Texture = null;
        }
    }
}
