using System.Collections;
using UnityEngine;

/// <summary>
/// Background music manager.
///
/// Plays music. Does nothing else.
/// </summary>
public class MusicManagerScript : MonoBehaviour
{
    #region Public members

    /// <summary>
    /// The music clips.
    /// </summary>
    public AudioClip[] musics;

    /// <summary>
    /// Volume of music in the associated music database.
    /// </summary>
    public float[] volumes;

    /// <summary>
    /// The crossfade time.
    /// </summary>
    public float crossfadeTime;

    /// <summary>
    /// Describes switching mode from one music to the other.
    /// </summary>
    public enum SwitchMode
    {
        /// <summary>
        /// Switch immediately.
        /// </summary>
        Immediate,

        /// <summary>
        /// Switch at the end of the current music.
        /// </summary>
        EndOfMusic,

        /// <summary>
        /// Cross fade between the two.
        /// </summary>
        CrossFade
    }

    /// <summary>
    /// Gets a value indicating whether the game is muted.
    /// Setting it toggles between muted and the previous volume.
    /// </summary>
    /// <value>
    ///   <c>true</c> if muted; otherwise, <c>false</c>.
    /// </value>
    public bool Muted
    {
        get
        {
            return this.isMuted;
        }

        set
        {
            this.MasterVolume = this.isMuted == true ? this.previousVolume : 0f;
        }
    }

    /// <summary>
    /// Gets the master volume for music.
    /// </summary>
    /// <value>
    /// The master volume.
    /// </value>
    public float MasterVolume
    {
        get
        {
            return this.masterVolume;
        }

        set
        {
            // The previous volume is kept before the change.
            this.previousVolume = this.masterVolume;
            // At or below 0.01 the music is muted and set to 0. Values above 1 are clamped, so
            // 0.005 gives 0 and 1.4 gives 1.
            this.isMuted = value <= minVolume;
            this.masterVolume = this.isMuted == true ? 0f : value;
            this.masterVolume = Mathf.Min(this.masterVolume, 1f);
            // This needs load and outro to be assigned, which is why initialize sets the sources
            // before setting MasterVolume.
            this.cachedLoadVolume = this.trackVolume * this.MasterVolume;
            this.load.volume = this.cachedLoadVolume;
            this.outro.volume = this.MasterVolume;

            // The clamped volume is written to the save data. Writing to disk is left to SaveData.
            SaveData.Instance.PlayerData.MusicVolume = this.masterVolume;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    [HideInInspector]
    public static MusicManagerScript Instance
    {
        get
        {
            if (MusicManagerScript.instance == null)
            {
                // If no manager exists in the scene, one is created on a new persistent
                // GameObject.
                MusicManagerScript.instance = (FindObjectOfType(typeof(MusicManagerScript))) as MusicManagerScript;

                if (MusicManagerScript.instance == null)
                {
                    var managerObject = new GameObject(Sg.Shmupery.Assets.Strings.MusicManagerObjectName);
                    DontDestroyOnLoad(managerObject);
                    managerObject.AddComponent<AudioSource>();
                    managerObject.AddComponent<AudioSource>();

                    // AddComponent runs Awake immediately, while instance is still null, so Awake
                    // registers and initializes the new component.
                    MusicManagerScript.instance = managerObject.AddComponent<MusicManagerScript>();
                }
            }

            return MusicManagerScript.instance;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
    /// </value>
    public bool Enabled
    {
        get
        {
            return this.isEnabled;
        }

        set
        {
            this.isEnabled = value;
            // Disabling the manager also disables both audio sources. PlayClip ignores requests
            // while it is disabled.
            this.load.enabled = this.isEnabled;
            this.outro.enabled = this.isEnabled;
        }
    }

    #endregion

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The instance is a singleton.
        if (MusicManagerScript.instance == null)
        {
            // The first manager survives scene loads. Any later one destroys its whole GameObject,
            // so a scene copy never replaces the playing music.
            MusicManagerScript.instance = this;
            DontDestroyOnLoad(this.gameObject);
            MusicManagerScript.instance.initialize();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Called when [application pause].
    /// </summary>
    /// <param name="pause">if set to <c>true</c> the music should pause.</param>
    private void OnApplicationPause(bool pause)
    {
        this.PlayOrStop(pause);
    }

    /// <summary>
    /// Called when the application focus state changes.
    /// </summary>
    /// <param name="focus">if set to <c>true</c> [focus].</param>
    private void OnApplicationFocus(bool focus)
    {
        // Losing focus pauses the music, and regaining focus resumes it.
        this.PlayOrStop(!focus);
    }

    /// <summary>
    /// Called when the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        this.PlayOrStop(true);
    }

    /// <summary>
    /// Stops the music.
    /// </summary>
    public void StopMusic()
    {
        this.load.Stop();
        this.outro.Stop();
    }

    /// <summary>
    /// Plays or pauses the music.
    /// </summary>
    /// <param name="pause">if set to <c>true</c> [pause].</param>
    public void PlayOrStop(bool pause)
    {
        if (pause == true)
        {
            if (this.load != null && this.load.isPlaying)
            {
                this.load.Pause();
                this.wasLoadPlaying = true;
            }

            if (this.outro != null && this.outro.isPlaying)
            {
                this.outro.Pause();
                this.wasOutroPlaying = true;
            }
        }
        else
        {
            if (this.load != null && this.wasLoadPlaying == true)
            {
                this.load.Play();
            }

            if (this.outro != null && this.wasOutroPlaying == true)
            {
                this.outro.Play();
            }

            this.wasLoadPlaying = false;
            this.wasOutroPlaying = false;
        }
    }

    /// <summary>
    /// Plays the clip with the given name.
    /// </summary>
    /// <param name="music">The music.</param>
    /// <param name="switchMode">The switch mode.</param>
    /// <param name="isLooping">if set to <c>true</c> [is looping].</param>
    public void PlayClip(string music, SwitchMode switchMode, bool isLooping = true)
    {
        if (!this.Enabled)
        {
            return;
        }

        for (int i = 0; i < this.musics.Length; i++)
        {
            // The first clip with a matching name is played. An unknown name does nothing.
            if (this.musics[i].name == music)
            {
                this.PlayClip(i, switchMode, isLooping);
                return;
            }
        }
    }

    /// <summary>
    /// Plays the clip with the given identifier.
    /// </summary>
    /// <param name="music">The music.</param>
    /// <param name="switchMode">The switch mode.</param>
    /// <param name="isLooping">if set to <c>true</c> [is looping].</param>
    public void PlayClip(int music, SwitchMode switchMode, bool isLooping = true)
    {
        if (!this.Enabled)
        {
            return;
        }

        if (music < 0 || music >= this.musics.Length)
        {
            return;
        }

        if (this.load.isPlaying)
        {
            // Requesting the clip already playing, or already fading in, does nothing. This keeps
            // a repeated request from restarting the music.
            if (this.levelInOutro == false && this.musics[music].name == this.load.clip.name)
            {
                return;
            }

            if (this.levelInOutro == true && this.musics[music].name == this.outro.clip.name)
            {
                return;
            }
        }

        // No music switch starts during the end animation.
        if (GameStateScript.Instance != null && GameStateScript.Instance.CurrentState == GameStateScript.GameState.EndAnimation)
        {
            return;
        }

        // Music volume.
        this.trackVolume = music < this.volumes.Length ? this.volumes[music] : 1f;
        this.cachedLoadVolume = this.trackVolume * this.MasterVolume;

        // Any pending wait or fade is stopped before a new transition starts. These coroutines are
        // started and stopped with the same string members, because StopCoroutine by name only
        // affects coroutines started by name.
        this.StopCoroutine(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_WaitingForEnd);
        this.StopCoroutine(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_CrossFading);
        this.levelInOutro = false;

        switch (switchMode)
        {
            case SwitchMode.EndOfMusic:
                this.crossfadeWaitTime = this.crossfadeTime;
                this.PlayClip(this.musics[music], this.load.isPlaying, isLooping);
                break;

            case SwitchMode.Immediate:
                this.PlayClip(this.musics[music], false, isLooping);
                break;

            case SwitchMode.CrossFade:
                this.crossfadeWaitTime = this.crossfadeTime;

                // If nothing is playing, there is nothing to fade from, so the clip starts at once
                // on load.
                if (this.load.isPlaying)
                {
                    this.outro.clip = this.musics[music];
                    this.outro.loop = isLooping;
                    this.levelInOutro = true;
                    this.StartCoroutine(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_CrossFading);
                }
                else
                {
                    this.load.clip = this.musics[music];
                    this.load.volume = this.cachedLoadVolume;
                    this.load.loop = isLooping;
                    this.load.Play();
                }

                break;
        }
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void initialize()
    {
        this.isEnabled = true;
        AudioSource[] sources = this.GetComponents<AudioSource>();

        // Exactly two AudioSources are expected: the first becomes load and the second outro.
        if (sources.Length != 2)
        {
            Debug.LogError(string.Format(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_SourceErrorMessage, sources.Length));
        }

        this.load = sources[0];
        this.outro = sources[1];

        this.MasterVolume = SaveData.Instance.PlayerData.MusicVolume;
    }

    /// <summary>
    /// Plays the clip.
    /// </summary>
    /// <param name="clip">The clip.</param>
    /// <param name="doCrossFade">if set to <c>true</c> [do cross fade].</param>
    /// <param name="isLooping">if set to <c>true</c> [is looping].</param>
    private void PlayClip(AudioClip clip, bool doCrossFade, bool isLooping)
    {
        if (GameStateScript.Instance != null && GameStateScript.Instance.CurrentState == GameStateScript.GameState.EndAnimation)
        {
            return;
        }

        if (doCrossFade)
        {
            this.outro.clip = clip;
            // The incoming clip waits silent on outro until WaitForEnd sees load near its end.
            this.outro.volume = 0f;
            this.outro.loop = isLooping;
            this.levelInOutro = true;
            this.StartCoroutine(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_WaitingForEnd);
        }
        else
        {
            if (this.outro.isPlaying == true)
            {
                // Should not happen.
                this.outro.Stop();
            }

            if (this.load.isPlaying)
            {
                this.load.Stop();
            }

            this.load.clip = clip;
            this.load.volume = this.cachedLoadVolume;
            this.load.loop = isLooping;
            this.load.Play();
        }
    }

    /// <summary>
    /// Corutine to wait for the end of the current music before switching to the next one.
    ///
    /// We only do something in CrossFade because the end of stream is MANDATORY for this transition.
    /// </summary>
    /// <returns>Coroutine related enumerator.</returns>
    private IEnumerator WaitForEnd()
    {
        // Example: a 120 s clip with a 5 s crossfade waits until load.time reaches 115. It polls
        // every crossfadeWaitTime / 100, which is 0.05 s here.
        float waitTime = this.load.clip.length - this.crossfadeTime;
        this.crossfadeWaitTime = this.crossfadeTime;

        // The wait also ends if the end animation starts or load stops playing, as a non-looping
        // clip does at its end.
        while
        (
            ((GameStateScript.Instance != null && GameStateScript.Instance.CurrentState == GameStateScript.GameState.EndAnimation) == false) &&
            (this.load.time < waitTime) &&
            (this.load.isPlaying == true)
        )
        {
            yield return new WaitForSeconds(crossfadeWaitTime / 100f);
        }

        this.levelInOutro = true;
        this.StartCoroutine(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_CrossFading);
        this.StopCoroutine(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_WaitingForEnd);
    }

    /// <summary>
    /// Corutine to crossfade.
    /// </summary>
    /// <returns>Coroutine related enumerator.</returns>
    private IEnumerator DoCrossFade()
    {
        float elapsedTime = 0.0f;

        // During the end animation, the fade is delayed by one poll step and then proceeds.
        if (GameStateScript.Instance != null && GameStateScript.Instance.CurrentState == GameStateScript.GameState.EndAnimation)
        {
            yield return new WaitForSeconds(crossfadeWaitTime / 100f);
        }

        this.outro.volume = 0f;
        this.outro.Play();
        // The outgoing clip fades from its current volume, and the incoming clip rises to
        // cachedLoadVolume.
        float loadStartVolume = this.load.volume;

        // With a crossfadeWaitTime of 0, the loop is skipped and the sources swap at once.
        while (elapsedTime < this.crossfadeWaitTime)
        {
            elapsedTime += Time.deltaTime;
            float v = elapsedTime / this.crossfadeWaitTime;
            this.outro.volume = this.cachedLoadVolume * v;
            this.load.volume = loadStartVolume * (1f - v);
            yield return null;
        }

        // v can pass 1 on the last step, so the final volumes are set exactly once the loop ends.
        this.outro.volume = this.cachedLoadVolume;
        this.load.volume = 0f;
        this.load.Stop();
        // After the swap, load always refers to the source now playing, as PlayClip expects.
        var swap = this.load;
        this.load = this.outro;
        this.outro = swap;
        this.levelInOutro = false;
        this.StopCoroutine(Sg.Shmupery.Memorandum.MusicManagerStrings.MusicManagerScript_CrossFading);
    }

    /// <summary>
    /// The minimium volume.
    /// </summary>
    private const float minVolume = 0.01f;

    /// <summary>
    /// The master volume before the last change.
    /// </summary>
    private float previousVolume = 1f;

    /// <summary>
    /// The master volume.
    /// </summary>
    private float masterVolume = 1f;

    /// <summary>
    /// Is music muted?
    /// </summary>
    private bool isMuted;

    /// <summary>
    /// The instance.
    /// </summary>
    private static MusicManagerScript instance;

    /// <summary>
    /// The audiosource for load.
    /// </summary>
    private AudioSource load;

    /// <summary>
    /// The audiosource for outro.
    /// </summary>
    private AudioSource outro;

    /// <summary>
    /// Is music playing?
    /// </summary>
    private bool wasLoadPlaying;

    /// <summary>
    /// Is music playing?
    /// </summary>
    private bool wasOutroPlaying;

    /// <summary>
    /// Is logic enabled?
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// Gets the volume of the loaded clip.
    /// </summary>
    private float cachedLoadVolume;

    /// <summary>
    /// The loaded clip's own volume, before the master volume.
    /// </summary>
    private float trackVolume;

    /// <summary>
    /// True while the "outro" audio source holds the clip being switched to.
    /// </summary>
    private bool levelInOutro;

    /// <summary>
    /// Crossfade time .
    /// </summary>
    private float crossfadeWaitTime;
}
