// Stand-in for the NGUI library's NGUITools helpers, written for this project.
using UnityEngine;

public static class NGUITools
{
    /// <summary>The volume of UI sounds, kept in PlayerPrefs as NGUI does.</summary>
    public static float soundVolume { get { return PlayerPrefs.GetFloat("Sound", 1f); } set { PlayerPrefs.SetFloat("Sound", value); } }

    public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f, 1f); }
    public static AudioSource PlaySound(AudioClip clip, float volume) { return PlaySound(clip, volume, 1f); }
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

    /// <summary>A new empty child of parent, on its layer, at its origin.</summary>
    public static GameObject AddChild(GameObject parent) { return Attach(new GameObject(), parent); }
    /// <summary>A copy of prefab made a child of parent, on its layer, at its origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab) { return Attach((GameObject)Object.Instantiate(prefab), parent); }
    static GameObject Attach(GameObject go, GameObject parent)
    {
        if (parent == null) return go;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>The first T on go or its parents, or null.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }
}
