// SKELETON (issue 5): members from the callers; behaviour still to be written.
public class AudioManager
{
    private static AudioManager _instance;
    public static AudioManager Instance => _instance ?? (_instance = new AudioManager());
    public bool MusicStatus { get; set; }
    public bool VibrateStatus { get; set; }
    public void PlayEffect(AudioName name, float volume = 1f) { }
    public void PlayBgm(AudioName name, bool loop) { }
    public void StopBgm() { }
    public void PlayLoopEffect(AudioName name, float volume) { }
    public void StopLoopEffect() { }
}
