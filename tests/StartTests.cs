using System.IO;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// The start's own path, twice in one data folder: the first run makes and writes the save,
        /// the second (a new process) loads it.
        /// </summary>
        [Fact]
        public void Main_menu_start_writes_the_save_and_the_next_start_loads_it()
        {
            World.Fresh(start: false);
            string file = StorageManager.GetFileName(typeof(TinyData));
            Assert.StartsWith(World.Data, file);

            Program.Run("Main_menu", 3f);

            Assert.True(File.Exists(file));
            string userId = TinyData.Instance.UserID;
            Assert.False(string.IsNullOrEmpty(userId));

            World.NewProcess();
            Program.Run("Main_menu", 3f);

            Assert.Equal(userId, TinyData.Instance.UserID);
            Assert.Equal(TinyData.VERSION_NUMBER, TinyData.Instance.Version);
        }
    }
}
