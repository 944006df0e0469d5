using UnityEngine;

/// <summary>
/// Plays the game's music.
/// </summary>
public class AudioControl : MonoSingleton<AudioControl>
{
    [SerializeField]
    private AudioSource musicSource;

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
