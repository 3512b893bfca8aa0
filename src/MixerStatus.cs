/*
 * Lists three playback states: playing, paused and stopped.
 */
namespace DrateRio
{
    public enum MixerStatus
    {
        Playing,
        Pause,
        Stop
    }
}
