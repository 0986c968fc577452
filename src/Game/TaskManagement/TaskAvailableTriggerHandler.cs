/*
 * Watches resource, level object and navigation graph events and reruns the trigger's availability
 * check on each one, completing the first time the check succeeds. Start resets completion,
 * subscribes and checks at once. The subscriptions stay in place until Stop removes them. On
 * success the handler sets IsComplete and dispatches a TriggerHandlerComplete event.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;

namespace Belmera.Game.TaskManagement
{
    public class TaskAvailableTriggerHandler : ITriggerHandler
    {
        private TaskAvailableTrigger _taskAvailableTrigger;
        
        /// <summary>
        /// Buffer passed by reference to CheckTaskAvailability on every check, so matching objects
        /// are collected into the same list each time.
        /// </summary>
        private List<LevelObject.LevelObject> _levelObjects;
        
        public TaskAvailableTriggerHandler(TaskAvailableTrigger taskAvailableTrigger)
        {
            _taskAvailableTrigger = taskAvailableTrigger;
            _levelObjects = new List<LevelObject.LevelObject>();
        }

        /// <summary>
        /// Completes once, on the first success; the count reads 1 once complete.
        /// </summary>
        public int NeededCount => 1;
        public int CurrentCount => IsComplete ? 1 : 0;
        public bool IsComplete { get; private set; }
        
        public void Start()
        {
            IsComplete = false;
            EventManager.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueEvent);
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance.AddEventListener<NavGraphEvent>(OnNavGraphEvent);
            // Checks at once so that a task already available at start completes without waiting
            // for an event.
            CheckTrigger();
        }

        public void Stop()
        {
            // The event manager may already be gone, so each removal is guarded.
            EventManager.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueEvent);
            EventManager.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance?.RemoveEventListener<NavGraphEvent>(OnNavGraphEvent);
        }
        
        private void OnResourceValueEvent(ResourceValueEvent resourceValueEvent)
        {
            CheckTrigger();
        }
        
        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Only state changes and enabling matter: they can change which tasks an object offers,
            // and an object joins the level's objects when it is enabled.
            if (levelObjectEvent.EventSubtype != LevelObjectEventType.StateChanged
                && levelObjectEvent.EventSubtype != LevelObjectEventType.Enabled)
            {
                return;
            }
            
            CheckTrigger();
        }

        private void OnNavGraphEvent(NavGraphEvent navGraphEvent)
        {
            CheckTrigger();
        }

        private void CheckTrigger()
        {
            // No check runs without a started level, during a scene switch, or after completion,
            // so events that arrive after success do nothing.
            if (Level.Level.Instance == null
                || Common.SceneManagement.SceneSwitcher.IsSwitching
                || !Level.Level.Instance.Started
                || IsComplete)
            {
                return;
            }

            if (!_taskAvailableTrigger.CheckTaskAvailability(ref _levelObjects))
            {
                return;
            }
            
            // Completion is set before dispatching, so any check reached while the event is being
            // handled returns early and the event is sent only once.
            IsComplete = true;
            EventManager.Instance.DispatchEvent(new TriggerHandlerEvent(
                TriggerHandlerEventType.TriggerHandlerComplete, this));
        }
    }
}
