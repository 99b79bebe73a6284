using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Volumes for music and sound effects (0..1), and PlaySound for one-shot effects: the clip is
/// loaded from Resources by its path (without extension, e.g. "SFX/UI/Buttons/Open") and played
/// on a free AudioSource of a pool kept on the "AudioManager" object.
/// </summary>
public static partial class AudioManager
{
    public static float MusicVolume = 1f;
    public static float SoundEffectsVolume = 1f;

    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    static readonly List<AudioSource> sources = new List<AudioSource>();
    static GameObject host;

    public static void PlaySound(string path)
    {
        AudioClip clip;
        if (!clips.TryGetValue(path, out clip) || clip == null)
        {
            clip = Resources.Load<AudioClip>(path);
            if (clip == null)
            {
                Debug.LogWarning("Sound not found in Resources: " + path);
                return;
            }
            clips[path] = clip;
        }

        AudioSource source = GetFreeSource();
        source.clip = clip;
        source.loop = false;
        source.volume = SoundEffectsVolume;
        source.Play();
    }

    static AudioSource GetFreeSource()
    {
        if (host == null)
        {
            host = new GameObject("AudioManager");
            UnityEngine.Object.DontDestroyOnLoad(host);
            sources.Clear();
        }
        for (int i = 0; i < sources.Count; i++)
        {
            if (sources[i] != null && !sources[i].isPlaying)
            {
                return sources[i];
            }
        }
        AudioSource source = host.AddComponent<AudioSource>();
        source.playOnAwake = false;
        sources.Add(source);
        return source;
    }
}
