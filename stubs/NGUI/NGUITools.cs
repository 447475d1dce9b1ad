// Stand-in for the NGUI library's NGUITools helpers, written for this project.
using UnityEngine;

public static class NGUITools
{
    /// <summary>The volume of UI sounds, kept in PlayerPrefs as NGUI does.</summary>
    public static float soundVolume { get { return PlayerPrefs.GetFloat("Sound", 1f); } }

    /// <summary>Plays the clip once on the listener's object (or the main camera's); null when there is no clip, no volume or no listener.</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        volume *= soundVolume;
        if (clip == null || volume <= 0.01f) return null;
        AudioListener listener = Object.FindObjectOfType<AudioListener>();
        GameObject go = listener != null ? listener.gameObject : Camera.main != null ? Camera.main.gameObject : null;
        if (go == null) return null;
        AudioSource source = go.audio ?? go.AddComponent<AudioSource>();
        source.pitch = pitch;
        source.PlayOneShot(clip, volume);
        return source;
    }

    /// <summary>Activates go and everything under it; deactivating changes go alone, which hides its children too.</summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        go.SetActive(state);
        if (state) foreach (Transform child in go.transform) SetActive(child.gameObject, true);
    }
    /// <summary>SetActive on each child of go.</summary>
    public static void SetActiveChildren(GameObject go, bool state)
    {
        if (go == null) return;
        foreach (Transform child in go.transform) SetActive(child.gameObject, state);
    }
    public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}
