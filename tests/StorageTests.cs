/*
 * Runs StorageManager's save cycle on a protobuf SaveProfile. The first access gives the values
 * set in OnCreateNew, and Save writes a file named after the type under PathHelper.Documents.
 * ClearAll drops only the cache, so the next Data call reads the file, while Clear also deletes
 * it. Pausing the application writes loaded data, and a file that cannot be read gives first-run
 * data.
 */
using System.IO;
using ProtoBuf;
using RalroRo.Helpers;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A save type as the game's own: a protobuf contract that sets its first-run values itself.
    [ProtoContract]
    public class SaveProfile : IOnCreateNew
    {
        /// <summary>
        /// The protobuf field numbers identify the members in the file; renumbering makes existing
        /// files read into other fields.
        /// </summary>
        [ProtoMember(1)]
        public int Gold;

        [ProtoMember(2)]
        public string Name;

        public void OnCreateNew()
        {
            // Runs only for newly made data, so a loaded file keeps its own Gold (7 below).
            Gold = 100;
        }
    }

    public class StorageTests
    {
        static string FileOfProfile
        {
            get { return Path.Combine(PathHelper.Documents, typeof(SaveProfile).FullName); }
        }

        [Fact]
        public void Saved_data_is_read_back_from_its_file_by_a_fresh_cache_and_clear_deletes_it()
        {
            World.Fresh();
            SaveProfile first = StorageManager.Data<SaveProfile>();
            Assert.Equal(100, first.Gold);
            // Data caches the instance, so a second call returns the same object.
            Assert.Same(first, StorageManager.Data<SaveProfile>());

            first.Gold = 7;
            first.Name = "Robin";
            Assert.True(StorageManager.Save<SaveProfile>());
            Assert.True(File.Exists(FileOfProfile));
            Assert.True(StorageManager.HasLocalSave<SaveProfile>());

            // The file stays, so this read comes from disk and yields a new object with the saved
            // values.
            StorageManager.ClearAll();
            SaveProfile loaded = StorageManager.Data<SaveProfile>();
            Assert.NotSame(first, loaded);
            Assert.Equal(7, loaded.Gold);
            Assert.Equal("Robin", loaded.Name);

            StorageManager.Clear<SaveProfile>();
            Assert.False(File.Exists(FileOfProfile));
            // With the file gone, the next read is a first run again: Gold 100.
            Assert.Equal(100, StorageManager.Data<SaveProfile>().Gold);
        }

        [Fact]
        public void Loaded_data_is_saved_when_the_application_pauses()
        {
            World.Fresh();
            StorageManager.Data<SaveProfile>().Gold = 42;
            // Changing a field alone writes nothing.
            Assert.False(File.Exists(FileOfProfile));
            Player.Pause(true);
            Assert.True(File.Exists(FileOfProfile));
            StorageManager.ClearAll();
            Assert.Equal(42, StorageManager.Data<SaveProfile>().Gold);
        }

        [Fact]
        public void Unreadable_save_file_gives_first_run_data()
        {
            World.Fresh();
            File.WriteAllBytes(FileOfProfile, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
            Assert.Equal(100, StorageManager.Data<SaveProfile>().Gold);
        }
    }
}
