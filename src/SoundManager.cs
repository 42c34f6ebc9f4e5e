/*
 * Plays background music by category and mutes or unmutes scene audio, as one instance kept across
 * scene loads. Only "space" is handled: clip 0 plays on one AudioSource with one-second DOTween
 * fades, and StopBGM saves the playback time so the next PlayBGM resumes there. Awake sets
 * Instance and applies the mute flag saved in PlayerPrefs, so callers need it to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SoundManager : MonoBehaviour {
    private static SoundManager instance;
    private const int SPACE_SOUND_CLIP = 0;

    [SerializeField] private AudioListener audioListener;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip[] audioClips;

    private AudioSource[] sceneAudioSources;
    private string lastCategory;
    private bool isMute;
    private float categorySpaceAudioTime;
    private Tween fadeOutTween;

    #region INSTANCE
    /// <summary>
    /// Null until some SoundManager has run Awake.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Stores the sources found under source and sets each to full or zero volume according to the
    /// current mute state.
    /// </summary>
    public void SearchSceneAudioSources(GameObject source)
    {
        sceneAudioSources = source.transform.GetComponentsInChildren<AudioSource>();
        if (sceneAudioSources == null) { return; }

        if (!Instance.IsMute())
        {
            for (int i = 0; i < sceneAudioSources.Length; i++)
            {
                sceneAudioSources[i].volume = 1;
            }
        }
        else
        {
            for (int i = 0; i < sceneAudioSources.Length; i++)
            {
                sceneAudioSources[i].volume = 0;
            }
        }
    }

    public void MuteSoundInGameObject(GameObject source)
    {
        AudioSource[] audioSources = source.transform.GetComponentsInChildren<AudioSource>();
        if (audioSources == null) { return; }

        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i].volume = 0;
        }
    }

    public void ChangeBGM(string category)
    {
        // Nothing happens when the category is unchanged; with an empty lastCategory, as after
        // Awake, StopBGM matches no case and only the new music starts.
        if (!category.Equals(lastCategory))
        {
            StopBGM(lastCategory);
            PlayBGM(category);
        }
    }

    public bool IsActiveAndEnabled()
    {
        return audioListener != null && audioListener.isActiveAndEnabled;
    }

    public void PlayBGM(string category, bool reset = false)
    {
        lastCategory = category;
        // lastCategory is recorded even when muted, so ChangeBGM still sees the category as
        // current.
        if (isMute) { return; }

        switch (category)
        {
            case "space":
                // Already playing means no restart and no seek, so reset is ignored in that case.
                // A fade-out still running is cut short instead, so the music starts again.
                if (fadeOutTween != null) { fadeOutTween.Kill(); fadeOutTween = null; }
                else if (audioSource.isPlaying) { return; }
                if (reset) { categorySpaceAudioTime = 0f; }
                audioSource.clip = audioClips[SPACE_SOUND_CLIP];
                audioSource.time = categorySpaceAudioTime;
                // Starting at zero lets FadeInBGM ramp the volume to 1 over one second.
                audioSource.volume = 0f;
                audioSource.Play();
                FadeInBGM();
                break;
        }
    }

    public void StopBGM(string category)
    {
        switch (category)
        {
            case "space":
                if(audioSource == null) { return; }
                // Only a positive time overwrites the saved position, so a source at 0 leaves the
                // earlier resume point in place.
                if (audioSource.time > 0) { categorySpaceAudioTime = audioSource.time; }
                FadeOutBGM();
                break;
        }
    }

    public void StopAllBGM()
    {
        StopBGM("space");

        // While muted the category is kept, so a later ChangeBGM with the same name is treated as
        // no change.
        if (!isMute) { lastCategory = string.Empty; }
    }

    private void FadeInBGM()
    {
        if(audioSource == null) { return; }
        DOTween.To(() => audioSource.volume, x => audioSource.volume = x, 1, 1f);
    }
    private void FadeOutBGM()
    {
        if (audioSource == null) { return; }
        // The tween is stored so PlayBGM can kill a fade still running and restart the music.
        fadeOutTween = DOTween.To(() => audioSource.volume, x => audioSource.volume = x, 0, 1f)
            .OnComplete(FadeOutBGMFinished);
    }

    private void FadeOutBGMFinished()
    {
        fadeOutTween = null;
        if (audioSource == null) { return; }
        // Stopping clears isPlaying, which lets the next PlayBGM start the clip again.
        audioSource.Stop();
    }

    public void TurnListener(bool isOn)
    {
        isMute = !isOn;
        if (audioListener != null) { audioListener.enabled = isOn; }
        if (isMute)
        {
            // The stored "true" means muted; Awake reads it with the same meaning.
            PlayerPrefs.SetString("audio", "true");
        }
        else
        {
            PlayerPrefs.SetString("audio", "false");
        }
    }

    public void TurnBGMSource(bool isOn)
    {
        if (audioSource != null)
        {
            audioSource.volume = isOn ? 1 : 0;
        }
    }

    public bool IsListenerActiveAndEnabled()
    {
        return audioListener != null && audioListener.isActiveAndEnabled;
    }

    public bool IsMute()
    {
        return isMute;
    }

    #region UNITY_METHODS
    private void Awake()
    {
        bool isResult = true;
        if (instance != null && instance != this) //Memastikan jika SoundManager sudah ada di Scene
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);
        lastCategory = string.Empty;

        // A missing key reads as an empty string, so a first run starts unmuted.
        isMute = PlayerPrefs.GetString("audio").Equals("true") == isResult;
        TurnListener(!isMute);
        TurnBGMSource(!isMute);
    }

    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
    }
    #endregion

}
