/*
 * Holds one read-only Sound handle per clip in static fields, so callers play a clip through its
 * field and never handle paths themselves. Each handle stores an asset path and two flags. It
 * turns the path into a Resources path, loads the clip from there, and hands clip, flags and an
 * optional parent to AudioSourceComp.Create, which builds the playing source. PlayOverLay takes
 * the same route, then marks the new source as an overlay. No state is shared between handles, and
 * they need no setup or call order.
 */
using UnityEngine;

/// <summary>
/// The game's sounds by asset path: one handle per clip, named after its path. Music (Assets/Music)
/// follows AudioManager.MusicVolume, everything else AudioManager.SoundEffectsVolume.
/// </summary>
public static class AudioManagerGenerated
{
    /// <summary>
    /// A clip by asset path. The clip is loaded through Resources from the path below
    /// Assets/Resources (or below Assets for clips outside it), without the extension; a clip that
    /// is not there plays as a silent source.
    /// </summary>
    public class Sound
    {
        /// <summary>
        /// Full project path with extension; ResourcePath derives the load path from it, and every
        /// Play method also passes it unchanged as the first argument of AudioSourceComp.Create.
        /// </summary>
        public readonly string AssetPath;
        /// <summary>
        /// Passed to AudioSourceComp.Create by every Play method, PlayOverLay included.
        /// </summary>
        public readonly bool IsMusic;
        /// <summary>
        /// Used only by the two Play overloads; PlayOverLay ignores it and always passes false.
        /// </summary>
        public readonly bool Loop;

        /// <summary>
        /// No checks are made: a null assetPath only fails later, when ResourcePath calls
        /// StartsWith on it. The fields are readonly, so a handle never changes after this.
        /// </summary>
        public Sound(string assetPath, bool isMusic, bool loop)
        {
            AssetPath = assetPath;
            IsMusic = isMusic;
            Loop = loop;
        }

        /// <summary>
        /// Strips one known prefix and the extension, e.g.
        /// "Assets/Resources/SoundSFX/BOW_Release_Arrow_mono.wav" gives
        /// "SoundSFX/BOW_Release_Arrow_mono" and "Assets/Music/Dwarf_Loop.wav" gives
        /// "Music/Dwarf_Loop". A path with neither prefix keeps its folders as they are.
        /// </summary>
        public string ResourcePath
        {
            get
            {
                string path = AssetPath;
                // The Resources prefix must be tested first: it also starts with "Assets/", so the
                // other test would match first and leave "Resources/..." at the front, a path
                // Resources.Load would not find.
                if (path.StartsWith("Assets/Resources/"))
                    path = path.Substring("Assets/Resources/".Length);
                else if (path.StartsWith("Assets/"))
                    path = path.Substring("Assets/".Length);
                // Cuts at the last dot only, so "Oliver_Kovacs_Win.mp3" keeps its name and loses
                // ".mp3"; with no dot the path is returned whole.
                int dot = path.LastIndexOf('.');
                return dot < 0 ? path : path.Substring(0, dot);
            }
        }

        public AudioClip Clip
        {
            // Computes the path and calls Resources.Load on every read, so each Play call repeats
            // the lookup; a missing clip comes back as null and is passed on as such.
            get { return Resources.Load<AudioClip>(ResourcePath); }
        }

        /// <summary>
        /// No parent is given, so the source is not attached to any object in the scene.
        /// </summary>
        public AudioSourceComp Play()
        {
            return AudioSourceComp.Create(AssetPath, Clip, IsMusic, Loop, null);
        }

        /// <summary>
        /// Plays on the given object, so the sound moves with it and ends with it.
        /// </summary>
        public AudioSourceComp Play(Transform parent)
        {
            return AudioSourceComp.Create(AssetPath, Clip, IsMusic, Loop, parent);
        }

        /// <summary>
        /// Plays once over the music, which is turned down to musicShare of its volume until
        /// this sound ends.
        /// </summary>
        public AudioSourceComp PlayOverLay(float musicShare)
        {
            // Looping is forced off here whatever Loop says, so a looping clip played as an
            // overlay still plays only once and its end can end the overlay.
            AudioSourceComp sound = AudioSourceComp.Create(AssetPath, Clip, IsMusic, false, null);
            // Must follow Create, since the overlay is set on the source that Create returned;
            // musicShare is handed on as given, with no range check here.
            sound.MakeOverlay(musicShare);
            return sound;
        }
    }

    /// <summary>
    /// The five music handles: the three _Loop tracks loop, the game-over and win tracks play once.
    /// All five are outside Assets/Resources, so their load paths are "Music/&lt;name&gt;" without
    /// extension.
    /// </summary>
    public static readonly Sound Assets_Music_Dwarf_Loop_wav = new Sound("Assets/Music/Dwarf_Loop.wav", true, true);
    public static readonly Sound Assets_Music_Elf_Loop_wav = new Sound("Assets/Music/Elf_Loop.wav", true, true);
    public static readonly Sound Assets_Music_Human_Loop_wav = new Sound("Assets/Music/Human_Loop.wav", true, true);
    public static readonly Sound Assets_Music_Oliver_Draralor_Game_Over_mp3 = new Sound("Assets/Music/Oliver_Draralor_Game_Over.mp3", true, false);
    public static readonly Sound Assets_Music_Oliver_Kovacs_Win_mp3 = new Sound("Assets/Music/Oliver_Kovacs_Win.mp3", true, false);
    /// <summary>
    /// Handles below Assets/Resources/BundleResources/Internal/Audio load from
    /// "BundleResources/Internal/Audio/...", keeping any subfolder, e.g.
    /// "BundleResources/Internal/Audio/ELECTRICITY_kill/electric_kill". In this group only the two
    /// Environment tracks, shield_loop and spark_loop are created with loop set.
    /// </summary>
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_ELECTRICITY_kill_electric_kill_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/ELECTRICITY_kill/electric_kill.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_Environment_Level13_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/Environment_Level13.wav", false, true);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_Environment_Level2_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/Environment_Level2.wav", false, true);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_Fireworks_Explode_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/Fireworks_Explode.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_MUSIC_EFFECT_Solo_Harp_Positive_01_MUSIC_EFFECT_Solo_Harp_Positive_01_stereo_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/MUSIC_EFFECT_Solo_Harp_Positive_01/MUSIC_EFFECT_Solo_Harp_Positive_01_stereo.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_adam_death_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/adam_death.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_adam_pain01_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/adam_pain01.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_armor_piercer_impact_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/armor_piercer_impact.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_button_button_click_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/button/button_click.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_coin_comp_bonus_hit_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/coin_comp_bonus_hit.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_dwarf_death_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/dwarf_death.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_dwarf_pain_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/dwarf_pain.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_fireball_hit_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/fireball_hit.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_frozen_ice_broken_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/frozen_ice_broken.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_hot_tar_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/hot_tar.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_lili_death_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/lili_death.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_lili_pain01_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/lili_pain01.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_molotov_explosion_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/molotov_explosion.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_orc_orc_footstep_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/orc/orc_footstep.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_orc_orc_hit_the_ground_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/orc/orc_hit_the_ground.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_purchase_coins_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/purchase_coins.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_purchase_gems_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/purchase_gems.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_shield_hit_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/shield_hit.wav", false, false);
    /// <summary>
    /// Loops, so it plays until the source returned by Play is stopped or its parent object goes
    /// away.
    /// </summary>
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_shield_loop_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/shield_loop.wav", false, true);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_smith_full_smith_full_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/smith_full/smith_full.wav", false, false);
    public static readonly Sound Assets_Resources_BundleResources_Internal_Audio_spark_loop_wav = new Sound("Assets/Resources/BundleResources/Internal/Audio/spark_loop.wav", false, true);
    /// <summary>
    /// Lies below Assets/Resources, yet its load path "SoundSFX/BOW_Release_Arrow_mono" has the
    /// same form as those of the Assets/SoundSFX handles after it, e.g.
    /// "SoundSFX/ARROW_Hit_Body_stereo".
    /// </summary>
    public static readonly Sound Assets_Resources_SoundSFX_BOW_Release_Arrow_mono_wav = new Sound("Assets/Resources/SoundSFX/BOW_Release_Arrow_mono.wav", false, false);
    public static readonly Sound Assets_SoundSFX_ARROW_Hit_Body_stereo_wav = new Sound("Assets/SoundSFX/ARROW_Hit_Body_stereo.wav", false, false);
    public static readonly Sound Assets_SoundSFX_ARROW_Hit_Metal_Armor_stereo_wav = new Sound("Assets/SoundSFX/ARROW_Hit_Metal_Armor_stereo.wav", false, false);
    public static readonly Sound Assets_SoundSFX_ARROW_Hit_Wood_Shield_stereo_wav = new Sound("Assets/SoundSFX/ARROW_Hit_Wood_Shield_stereo.wav", false, false);
    /// <summary>
    /// The one handle below Assets/SoundSFX that loops; all the others there play once.
    /// </summary>
    public static readonly Sound Assets_SoundSFX_ELECTRICITY_Fuzzy_Spikey_loop_mono_wav = new Sound("Assets/SoundSFX/ELECTRICITY_Fuzzy_Spikey_loop_mono.wav", false, true);
    public static readonly Sound Assets_SoundSFX_EXPLOSION_Medium_Smooth_with_Faint_Echo_Rumble_stereo_wav = new Sound("Assets/SoundSFX/EXPLOSION_Medium_Smooth_with_Faint_Echo_Rumble_stereo.wav", false, false);
    public static readonly Sound Assets_SoundSFX_EXPLOSION_Short_Kickback_Crackle_stereo_wav = new Sound("Assets/SoundSFX/EXPLOSION_Short_Kickback_Crackle_stereo.wav", false, false);
    public static readonly Sound Assets_SoundSFX_Goblin_voice_goblin_death_1_wav = new Sound("Assets/SoundSFX/Goblin_voice/goblin_death_1.wav", false, false);
    public static readonly Sound Assets_SoundSFX_Goblin_voice_goblin_pain_1_wav = new Sound("Assets/SoundSFX/Goblin_voice/goblin_pain_1.wav", false, false);
    public static readonly Sound Assets_SoundSFX_MONSTER_Grunt_Hurt_mono_wav = new Sound("Assets/SoundSFX/MONSTER_Grunt_Hurt_mono.wav", false, false);
    public static readonly Sound Assets_SoundSFX_MONSTER_Hurt_mono_wav = new Sound("Assets/SoundSFX/MONSTER_Hurt_mono.wav", false, false);
    public static readonly Sound Assets_SoundSFX_THUD_Bright_01_mono_wav = new Sound("Assets/SoundSFX/THUD_Bright_01_mono.wav", false, false);
    public static readonly Sound Assets_SoundSFX_WHOOSH_Wide_Slow_stereo_wav = new Sound("Assets/SoundSFX/WHOOSH_Wide_Slow_stereo.wav", false, false);
    public static readonly Sound Assets_SoundSFX_blood_gore01_wav = new Sound("Assets/SoundSFX/blood_gore01.wav", false, false);
    public static readonly Sound Assets_SoundSFX_corpses_fly_wav = new Sound("Assets/SoundSFX/corpses_fly.wav", false, false);
    public static readonly Sound Assets_SoundSFX_frozen_impact_wav = new Sound("Assets/SoundSFX/frozen_impact.wav", false, false);
    public static readonly Sound Assets_SoundSFX_frozen_wav = new Sound("Assets/SoundSFX/frozen.wav", false, false);
    public static readonly Sound Assets_SoundSFX_goblin_hole_wav = new Sound("Assets/SoundSFX/goblin_hole.wav", false, false);
    public static readonly Sound Assets_SoundSFX_mage_fireball_wav = new Sound("Assets/SoundSFX/mage_fireball.wav", false, false);
    /// <summary>
    /// The handles below Assets/SoundSFX keep any subfolder in their load path, e.g.
    /// "SoundSFX/Goblin_voice/goblin_death_1", and differ only in path, all with music and loop off
    /// apart from the one above.
    /// </summary>
    public static readonly Sound Assets_SoundSFX_walk_FOOTSTEP_Run_Trainers_Compact_Gravel_RR1_mono_wav = new Sound("Assets/SoundSFX/walk_FOOTSTEP_Run_Trainers_Compact_Gravel_RR1_mono.wav", false, false);
    public static readonly Sound Assets_SoundSFX_walk_SWORD_Hit_Metal_Armor_RR2_mono_wav = new Sound("Assets/SoundSFX/walk_SWORD_Hit_Metal_Armor_RR2_mono.wav", false, false);
}
