using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays music and sound clips from Resources/audio/{mus|sfx}/ on its own sources, muted by the
/// settings, and calls a clip's callback once the clip has ended. Kept across scenes, so the menu
/// themes play on through every scene.
/// </summary>
public class AudioController : MonoBehaviour
{
    public delegate void AudioCallback();

    // Sound effects that may overlap; when all are busy, they are cut in turn.
    private const int SfxSourcesCount = 4;

    private AudioSource musicSource;
    private readonly List<AudioSource> sfxSources = new List<AudioSource>();
    private readonly Dictionary<AudioSource, AudioCallback> callbacks = new Dictionary<AudioSource, AudioCallback>();
    private int nextSfxSource;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void PlayAudio(string clipName, string type, bool loop = false, AudioCallback callback = null)
    {
        AudioSource source = type == "mus" ? GetMusicSource() : GetSfxSource();
        source.clip = Resources.Load<AudioClip>("audio/" + type + "/" + clipName);
        source.loop = loop;
        source.mute = IsMuted(type);
        source.Play();
        // A new clip on a source replaces the callback of the one it cuts.
        callbacks.Remove(source);
        if (callback != null)
        {
            callbacks[source] = callback;
        }
    }

    void Update()
    {
        if (callbacks.Count == 0)
        {
            return;
        }
        foreach (AudioSource source in new List<AudioSource>(callbacks.Keys))
        {
            if (!source.isPlaying)
            {
                AudioCallback callback = callbacks[source];
                callbacks.Remove(source);
                callback();
            }
        }
    }

    private bool IsMuted(string type)
    {
        GameObject manager = GameObject.Find("global_manager");
        SettingsSerialization settings = manager != null ? manager.GetComponent<SettingsSerialization>() : null;
        if (settings == null)
        {
            return false;
        }
        return type == "mus" ? settings.GetIsMusicOn() != 1 : settings.GetIsSoundfxOn() != 1;
    }

    private AudioSource GetMusicSource()
    {
        if (musicSource == null)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
        }
        return musicSource;
    }

    private AudioSource GetSfxSource()
    {
        foreach (AudioSource source in sfxSources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }
        if (sfxSources.Count < SfxSourcesCount)
        {
            sfxSources.Add(gameObject.AddComponent<AudioSource>());
            return sfxSources[sfxSources.Count - 1];
        }
        nextSfxSource = (nextSfxSource + 1) % SfxSourcesCount;
        return sfxSources[nextSfxSource];
    }
}
