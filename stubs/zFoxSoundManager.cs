// Small working replacement for the zFoxSoundManager script, written from AppSound's calls:
// named groups of AudioSources on this object, each loaded with a clip from Resources (a named
// placeholder: there are no sound files), stopped and set in volume group by group.
using System.Collections.Generic;
using UnityEngine;

public class zFoxSoundManager : MonoBehaviour
{
    public string SoundFolder = "";

    readonly Dictionary<string, List<AudioSource>> groups = new Dictionary<string, List<AudioSource>>();

    public void CreateGroup(string groupName)
    {
        if (!groups.ContainsKey(groupName)) { groups[groupName] = new List<AudioSource>(); }
    }

    public AudioSource LoadResourcesSound(string groupName, string soundName)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(SoundFolder + soundName);
        groups[groupName].Add(source);
        return source;
    }

    public void Stop(string groupName)
    {
        foreach (AudioSource source in groups[groupName]) { source.Stop(); }
    }

    public void SetVolume(string groupName, float volume)
    {
        foreach (AudioSource source in groups[groupName]) { source.volume = volume; }
    }
}
