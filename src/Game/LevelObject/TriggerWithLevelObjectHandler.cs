/*
 * Trigger handler that also records the level object it belongs to. Owner-mode triggers use it to
 * accept only that object's events. The three-argument constructor leaves TargetLevelObject null.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;

namespace Belmera.Game.LevelObject
{
    public class TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget> : TriggerHandler<TEvent, TEventType, TEventTarget>
        where TEvent : BaseEvent<TEventType, TEventTarget>
        where TEventType : struct, IConvertible
    {
        public TriggerWithLevelObjectHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TEventTarget> trigger)
            : base(neededCount, eventType, trigger)
        {
        }

        public TriggerWithLevelObjectHandler(int neededCount, TEventType eventType, Trigger<TEvent, TEventType, TEventTarget> trigger, LevelObject targetLevelObject)
            : base(neededCount, eventType, trigger)
        {
            TargetLevelObject = targetLevelObject;
        }

        /// <summary>
        /// The protected setter lets subclasses change the owner after construction.
        /// </summary>
        public LevelObject TargetLevelObject { get; protected set; }
    }
}
