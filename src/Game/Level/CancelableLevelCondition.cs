/*
 * Adds an optional cancel trigger to a level condition. When the main trigger handler reaches its
 * needed count, the condition reports Complete and starts the cancel handler. If the cancel
 * handler then reaches its own needed count, completion is withdrawn, the main handler restarts
 * and a CancelComplete event is dispatched. StartListen creates the cancel handler once, and
 * StopListen stops and drops it.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.Level
{
    [Serializable]
    public class CancelableLevelCondition : LevelCondition
    {
        [SerializeField]
        private BaseTrigger _cancelTrigger;

        private ITriggerHandler _cancelTriggerHandler;

        public override int CurrentCount
        {
            get { return _triggerHandler.CurrentCount; }
        }

        public override void StartListen()
        {
            // Reset first, because CheckComplete only reports completion while IsComplete is
            // false.
            IsComplete = false;

            base.StartListen();

            // The cancel handler is created only once and is not explicitly started here;
            // CheckComplete starts it after completion.
            if (_cancelTriggerHandler != null || _cancelTrigger == null)
            {
                return;
            }

            _cancelTriggerHandler = _cancelTrigger.GetHandler();
        }

        public override void StopListen()
        {
            base.StopListen();

            IsComplete = false;

            if (_cancelTriggerHandler == null)
            {
                return;
            }

            _cancelTriggerHandler.Stop();
            _cancelTriggerHandler = null;
        }

        protected override void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (_triggerHandler != triggerHandlerEvent.Target
                && _cancelTriggerHandler != triggerHandlerEvent.Target)
            {
                return;
            }

            // Update events only rebroadcast progress; every other subtype leads to a cancel or
            // completion check.
            switch (triggerHandlerEvent.EventSubtype)
            {
                case TriggerHandlerEventType.TriggerHandlerUpdate:
                    EventManager.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Update, this));
                    break;
                default:
                    // A cancel counts only after completion and once the cancel handler is full;
                    // e.g. with needed 2, a count of 2 cancels.
                    if (triggerHandlerEvent.Target == _cancelTriggerHandler
                        && IsComplete
                        && _cancelTriggerHandler.CurrentCount >= _cancelTriggerHandler.NeededCount)
                    {
                        IsComplete = false;
                        _triggerHandler.Start();
                        EventManager.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.CancelComplete, this));
                    }
                    else
                    {
                        CheckComplete();
                    }

                    // The sending handler is stopped. On a cancel that is the cancel handler, and
                    // the main handler was just restarted above.
                    triggerHandlerEvent.Target.Stop();

                    break;
            }
        }

        protected override void CheckComplete()
        {
            // With CurrentCount 3 and NeededCount 3 this is true, but a repeat check while already
            // complete returns with no second Complete event.
            var complete = CurrentCount >= NeededCount;

            if (!complete || IsComplete)
            {
                return;
            }

            IsComplete = true;
            EventManager.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Complete, this));

            if (_cancelTriggerHandler == null)
            {
                return;
            }

            _cancelTriggerHandler.Start();
        }
    }
}
