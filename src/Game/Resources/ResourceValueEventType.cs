/*
 * Resource value event kinds; the example's win trigger uses ResourceValueChanged.
 */
namespace Belmera.Game.Resources
{
    public enum ResourceValueEventType
    {
        ResourceValueChanged,
        ResourceLimitChanged
    }
}
