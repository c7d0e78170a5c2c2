using UnityEngine;

/// <summary>
/// Plays the game's music and sounds by name, following the music and sound switches of SaveDataManager.
/// </summary>
public class GameSoundManager : MonoBehaviour
{
    private static GameSoundManager __inst;

    private string _currentMusic = string.Empty;

    private string _loopEffect = string.Empty;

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
    }

    void OnDestroy()
    {
        if (__inst == this)
        {
            __inst = null;
        }
    }

    private bool MusicOn
    {
        get { return SaveDataManager.Instance == null || SaveDataManager.Instance.MusicOn; }
    }

    private bool SoundOn
    {
        get { return SaveDataManager.Instance == null || SaveDataManager.Instance.SoundOn; }
    }

    private void Play(string kind, string name)
    {
        UnityStandIn.Output.Line(kind + " " + name);
    }

    public void PlayMusic(string name)
    {
        _currentMusic = name;
        PlayCurrentMusic();
    }

    public void PlayCurrentMusic()
    {
        if (MusicOn && !string.IsNullOrEmpty(_currentMusic))
        {
            Play("music", _currentMusic);
        }
    }

    /// <summary>
    /// The music stops; it stays the current music, so PlayCurrentMusic starts it again.
    /// </summary>
    public void StopMusic()
    {
        Play("music", "stop");
    }

    public void PlayEffectSound(string name)
    {
        if (SoundOn)
        {
            Play("sound", name);
        }
    }

    public void PlayLoopEffectSound(string name)
    {
        _loopEffect = name;
        PlayEffectSound(name);
    }

    public void StopEffectSound()
    {
        if (_loopEffect != string.Empty)
        {
            _loopEffect = string.Empty;
            Play("sound", "stop");
        }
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
