/*
 * Base class for trigger assets whose events concern a level object. It filters by one of three
 * target modes: any object, the object that owns the handler, or objects sharing a tag with the
 * configured tags. Subclasses only supply how to pull the level object out of an event. Owner mode
 * needs a handler made by GetHandler(LevelObject), which records the owner; the parameterless
 * overload throws for that mode.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    public abstract class TriggerWithLevelObject<TEvent, TEventType, TEventTarget> : Trigger<TEvent, TEventType, TEventTarget>, ITriggerWithLevelObject
        where TEvent : BaseEvent<TEventType, TEventTarget>
        where TEventType : struct, IConvertible
    {
        [SerializeField]
        private TriggerWithLevelObjectType _targetType;

        [SerializeField, HideInInspector]
        private TagCollection _targetTags;

        [SerializeField, HideInInspector]
        private int _targetPrefabId;

        [SerializeField, HideInInspector]
        private int _targetInstanceId;

        public TriggerWithLevelObjectType TargetType
        {
            get { return _targetType; }
        }

        public override ITriggerHandler GetHandler()
        {
            if(_targetType == TriggerWithLevelObjectType.TriggerOwner)
            {
                throw new NotImplementedException("For trigger type 'TriggerOwner' you need to call GetHandler(LevelObject levelObject) instead");
            }

            return base.GetHandler();
        }

        public virtual ITriggerHandler GetHandler(LevelObject levelObject)
        {
            return new TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget>(NeededCount, EventType, this, levelObject);
        }

        public override bool EventFitsConditions(TEvent triggerEvent, TriggerHandler<TEvent, TEventType, TEventTarget> triggerHandler)
        {
            switch (_targetType)
            {
                case TriggerWithLevelObjectType.Any:
                    return true;
                case TriggerWithLevelObjectType.TriggerOwner:
                    // The cast expects the handler built by GetHandler(LevelObject) or a subclass
                    // of its type; e.g. an event from another copy of the same prefab fails this
                    // comparison.
                    return GetEventLevelObject(triggerEvent) == ((TriggerWithLevelObjectHandler<TEvent, TEventType, TEventTarget>)triggerHandler).TargetLevelObject;
                case TriggerWithLevelObjectType.LevelObjectWithTags:
                    return GetEventLevelObject(triggerEvent).TagCollection.HasIntersection(_targetTags);
                default:
                    // An unrecognized target type rejects every event.
                    return false;
            }
        }

        protected abstract LevelObject GetEventLevelObject(TEvent triggerEvent);
    }
}
