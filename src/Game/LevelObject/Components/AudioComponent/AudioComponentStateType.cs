/*
 * Audio component state kinds; Default is the only one.
 */
namespace Belmera.Game.LevelObject.Components.AudioComponent
{
    public enum AudioComponentStateType
    {
        Default
    }
}
