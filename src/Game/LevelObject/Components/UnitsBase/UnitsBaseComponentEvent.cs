/*
 * Event naming a units base subtype, UnitArrived or UnitLeft, and its base.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    public class UnitsBaseComponentEvent : BaseEvent<UnitsBaseComponentEventType, UnitsBaseComponent>
    {
        public UnitsBaseComponentEvent(UnitsBaseComponentEventType eventSubtype, UnitsBaseComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
