using UnityEngine;

/// <summary>
/// One playing sound: an AudioSource on its own object, made by an AudioManagerGenerated clip
/// handle. It follows the volume settings of AudioManager (music or sound effects), fades out on
/// Stop(fade) and removes itself when it has finished. Music loops until it is stopped or its
/// scene is unloaded (each scene starts its own loop).
/// </summary>
public class AudioSourceComp : MonoBehaviour
{
    /// <summary>
    /// While an overlay (PlayOverLay) plays, music plays at this share of its volume.
    /// </summary>
    private static float s_MusicShare = 1f;

    private static AudioSourceComp s_Overlay;

    private AudioSource source;
    private bool isMusic;
    private float fade = 1f;
    private float fadeSpeed;

    public bool isPlaying
    {
        get { return this != null && (source.isPlaying || source.loop); }
    }

    /// <summary>
    /// Starts a clip on a new object. A parent makes the sound follow that object (3D sound); an
    /// absent clip gives a silent source.
    /// </summary>
    public static AudioSourceComp Create(string name, AudioClip clip, bool music, bool loop, Transform parent)
    {
        var go = new GameObject("Audio " + name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }

        var comp = go.AddComponent<AudioSourceComp>();
        comp.isMusic = music;
        comp.source = go.AddComponent<AudioSource>();
        comp.source.playOnAwake = false;
        comp.source.clip = clip;
        comp.source.loop = loop;
        comp.source.spatialBlend = parent != null ? 1f : 0f;
        comp.ApplyVolume();
        comp.source.Play();
        return comp;
    }

    /// <summary>
    /// Plays over the music: until this one ends, music plays at musicShare of its volume.
    /// </summary>
    public void MakeOverlay(float musicShare)
    {
        s_Overlay = this;
        s_MusicShare = musicShare;
        ApplyVolume();
    }

    public void Stop()
    {
        if (this == null)
            return;
        source.Stop();
        Destroy(gameObject);
    }

    /// <summary>
    /// Fades the volume out over the given seconds (real time), then stops.
    /// </summary>
    public void Stop(float fadeDuration)
    {
        if (this == null)
            return;
        if (fadeDuration <= 0f)
        {
            Stop();
            return;
        }
        fadeSpeed = Mathf.Max(fadeSpeed, fade / fadeDuration);
    }

    private void ApplyVolume()
    {
        float volume = isMusic ? AudioManager.MusicVolume : AudioManager.SoundEffectsVolume;
        if (isMusic && s_Overlay != this)
            volume *= s_MusicShare;
        source.volume = volume * fade;
    }

    private void Update()
    {
        if (fadeSpeed > 0f)
        {
            fade -= fadeSpeed * Time.unscaledDeltaTime;
            if (fade <= 0f)
            {
                Stop();
                return;
            }
        }

        if (!source.isPlaying && !source.loop)
        {
            Stop();
            return;
        }

        ApplyVolume();
    }

    private void OnDestroy()
    {
        if (s_Overlay == this)
        {
            s_Overlay = null;
            s_MusicShare = 1f;
        }
    }
}

public static class AudioSourceCompExtension
{
    /// <summary>
    /// Stops the sound if there is one; null or already finished sounds are left alone.
    /// </summary>
    public static void Stop(this AudioSourceComp sound)
    {
        if (sound != null)
        {
            sound.Stop();
        }
    }
}
