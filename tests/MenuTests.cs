/*
 * Covers startup and the main menu's own handlers. Saved volumes and language are applied again
 * when the after-scene-load initializers run in a new process. Escape on the menu reactivates the
 * exit prompt and sets the time scale to zero, and stepping the language left from an unlisted
 * device language wraps around. Static audio and language settings are reset in finally so they
 * don't leak into other tests.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    // What the game does at its start and the main menu's own handlers.
    public class MenuTests
    {
        [Fact]
        public void Start_applies_the_saved_volumes_and_language()
        {
            World.Fresh();
            TinyData.Instance.Music = 0.3f;
            TinyData.Instance.Sound = 0.4f;
            // Both saves must reach storage, since World.NewProcess drops in-memory state and only
            // stored values can produce the expected 0.3, 0.4 and French.
            TinyData.Save(false);
            DeviceData.Instance.SelectedLanguage = SystemLanguage.French;
            DeviceData.Save();

            // A new process starts with the defaults.
            World.NewProcess();
            // Set to 1 and to the default language, so the asserted values can only come from the
            // initializers.
            AudioManager.MusicVolume = AudioManager.SoundEffectsVolume = 1f;
            LanguageManager.Language = LanguageManager.DefaultLanguage;
            try
            {
                Player.RunInitializeOnLoadMethods(typeof(GameManager).Assembly, RuntimeInitializeLoadType.AfterSceneLoad);

                Assert.Equal(0.3f, AudioManager.MusicVolume);
                Assert.Equal(0.4f, AudioManager.SoundEffectsVolume);
                Assert.Equal("French", LanguageManager.Language);
            }
            finally
            {
                AudioManager.MusicVolume = AudioManager.SoundEffectsVolume = 1f;
                LanguageManager.Language = LanguageManager.DefaultLanguage;
            }
        }

        [Fact]
        public void Back_key_on_the_menu_shows_the_exit_prompt_and_pauses()
        {
            World.Fresh();
            // The prompt (a prefab, engine content) and the menu scene's root.
            var host = new GameObject("AndroidExitGUI");
            host.SetActive(false);
            host.AddComponent<AndroidExitGUI>().DefaultCanvas = new GameObject("Canvas").AddComponent<Canvas>();
            host.SetActive(true);
            new GameObject("MainMenuControl").AddComponent<MainMenuControl>();
            Player.Frame();
            // Hidden again after the first frame, so the assertion shows that Escape itself
            // reactivated the prompt.
            host.SetActive(false);

            Player.PressKey(KeyCode.Escape);

            Assert.True(host.activeSelf);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void Language_left_from_a_device_language_the_options_do_not_list_wraps_to_the_last()
        {
            World.Fresh();
            DeviceData.Instance.SelectedLanguage = SystemLanguage.Spanish;
            var options = new GameObject("OptionsGUI").AddComponent<OptionsGUI>();

            options.SwitchLanguageToLeft();

            // The last listed, German, has no table, so the save keeps English.
            Assert.Equal(SystemLanguage.English, DeviceData.Instance.SelectedLanguage);
        }
    }
}
