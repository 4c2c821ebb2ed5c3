/*
 * Plays a sound effect on the AudioSource of the child named after it, adding a new named child
 * with its own AudioSource the first time; each play sets looping anew.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, one AudioSource for each, named after it.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    void Awake()
    {
        instance = this;
    }

    public AudioSource PlayFx(string fx_name)
    {
        return PlayFx(fx_name, false);
    }

    public AudioSource PlayFx(string fx_name, bool loop)
    {
        var source = GetSource(fx_name);
        if (source == null)
        {
            var obj = new GameObject(fx_name);
            obj.transform.SetParent(transform, false);
            source = obj.AddComponent<AudioSource>();
        }
        source.loop = loop;
        source.Play();
        return source;
    }

    public bool IsPlayingFx(string fx_name)
    {
        var source = GetSource(fx_name);
        return source != null && source.isPlaying;
    }

    AudioSource GetSource(string fx_name)
    {
        // Inactive children are skipped, so a source on one is not found and PlayFx adds a second
        // with the same name.
        return GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.name == fx_name);
    }
}
