/*
 * Creates a folder and any missing parent folders, unless the path is null, empty or already a
 * folder.
 */
using System.IO;

namespace RalroRo.Helpers
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string path)
        {
            // FileHelper passes Path.GetDirectoryName's result, which is null for a root path, so
            // null must be skipped.
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
