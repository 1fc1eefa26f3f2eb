using UnityEngine;

/// <summary>
/// Music and sound effects. Their on/off flags are volumes kept in PlayerPrefs (1 on, 0 off).
/// There is no audio device: what would be heard is recorded, PlayingMusic for the music track
/// (null while music is off) and LastSound for the last sound effect played.
/// </summary>
public static class SoundManager
{
    private const string MusicKey = "MusicVolume";
    private const string SfxKey = "SFXVolume";

    private static string musicName;

    public static string LastSound { get; private set; }

    public static string PlayingMusic
    {
        get { return IsMusic ? musicName : null; }
    }

    public static bool IsMusic
    {
        get { return PlayerPrefs.GetFloat(MusicKey, 1f) > 0f; }
    }

    public static bool IsSound
    {
        get { return PlayerPrefs.GetFloat(SfxKey, 1f) > 0f; }
    }

    /// <summary>
    /// A first run starts with music and sound on.
    /// </summary>
    public static void Init()
    {
        if (!PlayerPrefs.HasKey(MusicKey))
        {
            PlayerPrefs.SetFloat(MusicKey, 1f);
        }
        if (!PlayerPrefs.HasKey(SfxKey))
        {
            PlayerPrefs.SetFloat(SfxKey, 1f);
        }
    }

    public static void Play(string name)
    {
        if (IsSound)
        {
            LastSound = name;
        }
    }

    /// <summary>
    /// The track is remembered while music is off, so turning music on again resumes it.
    /// </summary>
    public static void PlayMusic(string name)
    {
        musicName = name;
    }

    public static void SetPlayerPrefsMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat(MusicKey, volume);
    }

    public static void SetPlayerPrefsSFXVolume(float volume)
    {
        PlayerPrefs.SetFloat(SfxKey, volume);
    }
}
