/*
 * Event that LocalizationManager sends when strings load and after each image loads; the subtype
 * tells which.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Localization
{
    public class LocalizationEvent : BaseEvent<LocalizationEventType, LocalizationManager>
    {
        public LocalizationEvent(LocalizationEventType eventSubtype)
        {
            EventSubtype = eventSubtype;
        }
    }
}
