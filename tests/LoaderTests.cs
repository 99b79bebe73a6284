/*
 * Checks the settings loader. A protobuf-serialized asset written into the resources folder is
 * read and then cached as one instance, and a settings type with no asset yields a non-null object
 * holding defaults.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    // Each settings type is read once per process, so each case uses its own type.
    public class LoaderTests
    {
        [Fact]
        public void Settings_asset_in_resources_is_read()
        {
            var written = new WebSocketProxySettings
            {
                IsEnabled = true,
                SelectedEntry = 1,
                Entries = new List<WebSocketEntry>
                {
                    new WebSocketEntry { URL = "ws://a", Port = "1" },
                    new WebSocketEntry { URL = "ws://b", Port = "2" }
                }
            };
            World.Fresh(() =>
            {
                File.WriteAllBytes(Path.Combine(World.Resources, "WebSocketProxySettings.bytes"), ProtobufSerializer.Instance.SerializeObject(written));
                // Read once per process: start this type over as a new process would.
                typeof(Loader<WebSocketProxySettings>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            });

            WebSocketProxySettings settings = WebSocketProxySettings.Instance;
            Assert.True(settings.IsEnabled);
            Assert.Equal("ws://b", settings.CurrentEntry.URL);
            Assert.True(settings.HasValidSetting);
            // A second Instance call returns the cached object instead of reading the file again.
            Assert.Same(settings, WebSocketProxySettings.Instance);
        }

        [Fact]
        public void Absent_settings_asset_gives_defaults()
        {
            World.Fresh();
            SupersonicProxySettings settings = SupersonicProxySettings.Instance;
            Assert.NotNull(settings);
            Assert.False(settings.Enabled);
            // A key that was never read stays null, not an empty string.
            Assert.Null(settings.AndroidApplicationKey);
        }
    }
}
