using UnityEngine;

/// <summary>
/// Music and sound effects, played by audio sources on an object of the manager's own that
/// survives scene loads; the clips are the "Audio/" resources named after their AudioName. The
/// music switch (MusicStatus) silences all of them, the vibrate switch (VibrateStatus) is read by
/// the shooting; both are kept in PlayerPrefs across runs and start on.
/// </summary>
public class AudioManager
{
    private static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AudioManager();
            }
            return _instance;
        }
    }

    private const string MusicKey = "MusicStatus";
    private const string VibrateKey = "VibrateStatus";

    private AudioSource _bgmSource;
    private AudioSource _loopSource;
    private AudioSource _effectSource;

    private AudioManager()
    {
        GameObject audioObject = new GameObject("AudioManager");
        Object.DontDestroyOnLoad(audioObject);
        _bgmSource = audioObject.AddComponent<AudioSource>();
        _loopSource = audioObject.AddComponent<AudioSource>();
        _effectSource = audioObject.AddComponent<AudioSource>();
        _setMute(!MusicStatus);
    }

    public bool MusicStatus
    {
        get { return PlayerPrefs.GetInt(MusicKey, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(MusicKey, value ? 1 : 0);
            _setMute(!value);
        }
    }

    public bool VibrateStatus
    {
        get { return PlayerPrefs.GetInt(VibrateKey, 1) == 1; }
        set { PlayerPrefs.SetInt(VibrateKey, value ? 1 : 0); }
    }

    public void PlayEffect(AudioName name, float volume = 1f)
    {
        _effectSource.volume = volume;
        _effectSource.PlayOneShot(_loadClip(name));
    }

    public void PlayBgm(AudioName name, bool loop)
    {
        _bgmSource.clip = _loadClip(name);
        _bgmSource.loop = loop;
        _bgmSource.Play();
    }

    public void StopBgm()
    {
        _bgmSource.Stop();
    }

    /// <summary>
    /// One effect that repeats until StopLoopEffect, such as the time warning of a level.
    /// </summary>
    public void PlayLoopEffect(AudioName name, float volume)
    {
        _loopSource.clip = _loadClip(name);
        _loopSource.volume = volume;
        _loopSource.loop = true;
        _loopSource.Play();
    }

    public void StopLoopEffect()
    {
        _loopSource.Stop();
    }

    private AudioClip _loadClip(AudioName name)
    {
        return Resources.Load<AudioClip>("Audio/" + name);
    }

    private void _setMute(bool mute)
    {
        _bgmSource.mute = mute;
        _loopSource.mute = mute;
        _effectSource.mute = mute;
    }
}
