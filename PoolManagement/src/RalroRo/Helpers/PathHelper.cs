using System.IO;
using UnityEngine;

namespace RalroRo.Helpers
{
    public static class PathHelper
    {
        /// <summary>
        /// The app's writable folder, ending in a separator, so a file name can be appended.
        /// </summary>
        public static string Documents
        {
            get { return Application.persistentDataPath + "/"; }
        }

        /// <summary>
        /// The project's Assets folder (the data folder in a player).
        /// </summary>
        public static string AssetFolder
        {
            get { return Application.dataPath; }
        }

        /// <summary>
        /// Library/RalroRo beside the Assets folder: local files that are not assets.
        /// </summary>
        public static string LibraryRalroRoDir
        {
            get
            {
                string root = Path.GetDirectoryName(Path.GetFullPath(Application.dataPath));
                return Path.Combine(root ?? string.Empty, "Library", "RalroRo");
            }
        }
    }
}
