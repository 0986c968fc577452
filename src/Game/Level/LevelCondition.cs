/*
 * Tracks one level goal through a handler made by its trigger. StartListen creates and starts the
 * handler and listens to TriggerHandlerEvents, which it passes on as LevelConditionEvents about
 * this condition. CheckComplete both sets and clears completion, so a goal can complete and later
 * cancel.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.Level {
    [System.Serializable]
    public class LevelCondition {
        [SerializeField]
        private BaseTrigger _trigger;
        protected ITriggerHandler _triggerHandler;
        
        private bool _isComplete;

        /// <summary>
        /// Read through the handler, so it can be used only between StartListen and StopListen.
        /// </summary>
        public int NeededCount {
            get { return _triggerHandler.NeededCount; }
        }

        /// <summary>
        /// Goes negative once the count passes the goal; 7 of 5 gives -2.
        /// </summary>
        public int RemainingCount {
            get { return NeededCount - CurrentCount; }
        }

        public virtual int CurrentCount {
            get { return _triggerHandler.CurrentCount; }
        }

        public BaseTrigger Trigger {
            get { return _trigger; }
        }

        public bool IsComplete {
            get { return _isComplete; }
            protected set { _isComplete = value; }
        }
        
        /// <summary>
        /// A second call, or a missing trigger, does nothing. The listener is added before Start so
        /// events raised while starting are heard, and CheckComplete covers a goal that is already
        /// met.
        /// </summary>
        public virtual void StartListen() {
            if (_triggerHandler != null) {
                return;
            }

            if (_trigger == null) {
                return;
            }

            _triggerHandler = _trigger.GetHandler();
            EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            _triggerHandler.Start();

            CheckComplete();
        }

        public virtual void StopListen() {
            EventManager.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);

            if (_triggerHandler == null) {
                return;
            }

            _triggerHandler.Stop();
            // Clearing the handler lets a later StartListen build a new one; IsComplete keeps its
            // last value.
            _triggerHandler = null;
        }

        protected virtual void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent) {
            // Every condition hears all handler events, so only those from its own handler are
            // used.
            if (_triggerHandler != triggerHandlerEvent.Target) {
                return;
            }

            EventManager.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Update, this));

            if (triggerHandlerEvent.EventSubtype == TriggerHandlerEventType.TriggerHandlerComplete) {
                CheckComplete();
            }
        }

        protected virtual void CheckComplete() {
            if (CurrentCount >= NeededCount && !_isComplete) {
                _isComplete = true;
                EventManager.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.Complete, this));
            } else if (CurrentCount < NeededCount && _isComplete) {
                _isComplete = false;
                EventManager.Instance.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.CancelComplete, this));
            }
        }
    }

   
}
