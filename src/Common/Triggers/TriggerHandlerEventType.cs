/*
 * Trigger handler event kinds: TriggerHandlerUpdate and TriggerHandlerComplete.
 */
namespace Belmera.Common.Triggers
{
    public enum TriggerHandlerEventType
    {
        TriggerHandlerUpdate,
        TriggerHandlerComplete
    }
}
