namespace EventSystem
{
    /// <summary>
    /// The clip name goes in textParam; GameEvent(type, text) fills it.
    /// </summary>
    public class AudioEvents
    {
        // texParam - name of the.audio clip
        public const string PLAY_AUDIO_CLIP = "PlayAudioClip";

        // texParam - name of the.audio clip
        public const string STOP_AUDIO_CLIP = "StopAudioClip";

        // Playing main music
        public const string PLAY_MAIN_MUSIC = "PlayMainMusic";
    }
}
