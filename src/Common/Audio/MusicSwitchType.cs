/*
 * Names two ways of switching music: Instant and Fade.
 */
namespace Belmera.Common.Audio
{
    public enum MusicSwitchType
    {
        Instant,
        Fade
    }
}
