using UnityEngine;

/// <summary>
/// Plays the game's music and sounds by name: the music loops at SoundManager.globalMusicVolume, which SaveDataManager's
/// music switch sets, and sounds play while its sound switch is on. The music has the top priority (0); a loop sound rolls
/// on the looping sound source until StopEffectSound, and one-shot sounds play once.
/// </summary>
public class GameSoundManager : MonoBehaviour
{
    private static GameSoundManager __inst;

    private AudioSource _music;

    private AudioSource _sound;

    public static GameSoundManager Instance
    {
        get { return __inst; }
    }

    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
            return;
        }
        __inst = this;
        _music = gameObject.AddComponent<AudioSource>();
        _music.loop = true;
        _music.priority = 0;
        _sound = gameObject.AddComponent<AudioSource>();
        _sound.loop = true;
    }

    void Update()
    {
        _music.volume = SoundManager.globalMusicVolume;
    }

    void OnDestroy()
    {
        if (__inst == this)
        {
            __inst = null;
        }
    }

    private bool SoundOn
    {
        get { return SaveDataManager.Instance == null || SaveDataManager.Instance.SoundOn; }
    }

    private AudioClip Clip(string name)
    {
        return Resources.Load<AudioClip>(name);
    }

    public void PlayMusic(string name)
    {
        _music.clip = Clip(name);
        PlayCurrentMusic();
    }

    public void PlayCurrentMusic()
    {
        _music.volume = SoundManager.globalMusicVolume;
        _music.Play();
    }

    /// <summary>
    /// The music stops; it stays the current music, so PlayCurrentMusic starts it again.
    /// </summary>
    public void StopMusic()
    {
        _music.Stop();
    }

    public void PlayEffectSound(string name)
    {
        if (SoundOn)
        {
            _sound.PlayOneShot(Clip(name));
        }
    }

    public void PlayLoopEffectSound(string name)
    {
        if (SoundOn)
        {
            _sound.clip = Clip(name);
            _sound.Play();
        }
    }

    public void StopEffectSound()
    {
        _sound.Stop();
    }

    public void PlaySpineSound(string name)
    {
        PlayEffectSound(name);
    }

    public void PlayUISound(string name)
    {
        PlayEffectSound(name);
    }
}
