/*
 * Persists a list of Android build tool configurations as JSON, plus a separately stored index
 * that picks the active one. Instance loads the JSON once, creating its directory first and
 * falling back to one default configuration. Save writes the cached instance back. The index lives
 * in its own file and is reread on every access, so Config follows whatever index was last
 * written.
 */
namespace Android
{
    using RalroRo.Exceptions;
    using RalroRo.Extensions;
    using RalroRo.Helpers;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public class ConfigurationSettings
    {
        /// <summary>
        /// The index is kept apart from the configuration JSON, so switching the active
        /// configuration does not rewrite the list.
        /// </summary>
        private static string INDEX_FILE = RalroRo.Helpers.PathHelper.LibraryRalroRoDir + "/ConfigurationIndex.txt";
        private static string CONFIGURATION_DIRECTORY = RalroRo.Helpers.PathHelper.AssetFolder + $"/Plugins/ExternalAndroid/Data";
        private static string CONFIGURATION_FILE = CONFIGURATION_DIRECTORY + $"/Configuration.txt";
        private static ConfigurationSettings instance;
        public List<Configuration> Configurations;

        public static int ConfigurationIndex
        {
            get
            {
                // A missing index file means index 0, the first configuration.
                return File.Exists(INDEX_FILE) ? RalroRo.Helpers.FileHelper.ReadAllText(INDEX_FILE).ToInt32() : 0;
            }
            set
            {
                RalroRo.Helpers.FileHelper.WriteAllText(INDEX_FILE, value.ToStringFast());
            }
        }

        public static ConfigurationSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    RalroRo.Helpers.DirectoryHelper.CreateIfNotExists(CONFIGURATION_DIRECTORY);
                    // Without a saved file, the instance starts with a single configuration whose
                    // fields are all defaults, so index 0 stays valid.
                    instance = File.Exists(CONFIGURATION_FILE) ? RalroRo.Helpers.FileHelper.ReadAllText(CONFIGURATION_FILE).FromJson<ConfigurationSettings>() : new ConfigurationSettings() { Configurations = new List<Configuration>() { new Configuration() } };
                }

                return instance;
            }
        }

        public static void Save()
        {
            // Save goes through Instance, so calling it before any load first reads the file (or
            // builds the default) and then writes that back.
            FileHelper.WriteAllText(CONFIGURATION_FILE, ConfigurationSettings.Instance.ToJsonPretty());
        }

        /// <summary>
        /// List indexing throws ArgumentOutOfRangeException when the stored index is not below
        /// Configurations.Count.
        /// </summary>
        public Configuration Config => Configurations[ConfigurationIndex];
    }

    public class Configuration
    {
        public string Name;
        public string OpenSSLFolder;
        public string AndroidSDKFolder;
        public string JavaHomeFolder;
        public string ExternalToolsFolder;
        public string SevenZipFile;
        public int CacheServerEnabled;
        public string CacheServerIP;
    }
}
