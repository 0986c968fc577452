/*
 * Event naming a StatedGameObjects subtype and the component it concerns.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    public class StatedGameObjectsComponentEvent : BaseEvent<StatedGameObjectsComponentEventType,StatedGameObjectsComponent>
    {
        /// <summary>
        /// No constructor takes these values, so a new instance holds no subtype or target until
        /// Init sets both.
        /// </summary>
        public void Init(StatedGameObjectsComponentEventType eventSubtype, StatedGameObjectsComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
