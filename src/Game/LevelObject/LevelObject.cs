/*
 * Moves a level object through a list of named states. Awake collects the child animators and
 * builds a trigger handler for each transition. On enable, the object waits until end of frame,
 * then subscribes to transition events, applies the state named in _currentStateName and
 * dispatches Enabled. When a transition of the current state completes, PerformTransition does one
 * of three things: destroys the object, moves it and switches state, or spawns a replacement in
 * the target state. RefreshState activates the state's transitions, plays its animator state and
 * reports AnimationEnd once a non-looping clip finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Utils;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
    [DisallowMultipleComponent]
    public class LevelObject : MonoBehaviour, IOnLevelMouseHandler
    {
        [SerializeField, CoreTag]
        private TagCollection _tagCollection;

        /// <summary>
        /// Name of the state to apply. Setting CurrentStateName applies it at once through
        /// RefreshState.
        /// </summary>
        [SerializeField, StatesListSelector]
        private string _currentStateName;

        [SerializeField]
        private List<LevelObjectState> _states;

        /// <summary>
        /// Animator state last played. RefreshState compares against it so the same animation is
        /// not restarted.
        /// </summary>
        private string _animatorStateName;

        private Coroutine _delayedEnableCoroutine;
        private Coroutine _animationEndCoroutine;

        private List<Animator> _animators;

        public TagCollection TagCollection
        {
            get { return _tagCollection; }
        }

        public string CurrentStateName
        {
            get { return _currentStateName; }
            set
            {
                _currentStateName = value;
                RefreshState();
            }
        }

        public LevelObjectState CurrentState { get; private set; }

        public int GetMouseHandlerPriority()
        {
            return 1;
        }

        /// <summary>
        /// Predicts a target state name. With one transition, that transition's target is returned;
        /// otherwise the transition whose task trigger handler holds the task is used, and null is
        /// returned if none does. Each TransitionDescription read picks at random among a
        /// transition's targets.
        /// </summary>
        public string GetStateNameAfterTask(string stateNameWithTask = null, Task task = null)
        {
            LevelObjectState stateWithTask = null;

            if(stateNameWithTask != null)
            {
                foreach (var state in _states)
                {
                    if(state.Name != stateNameWithTask)
                    {
                        continue;
                    }

                    stateWithTask = state;

                    break;
                }
            }
            else
            {
                stateWithTask = CurrentState;
            }


            if(stateWithTask.StateTransitions.Count == 1)
            {
                return stateWithTask.StateTransitions[0].TransitionDescription.TargetStateName;
            }

            if (task == null)
            {
                // With no task given, the state's first task is used.
                task = stateWithTask.Tasks[0];
            }

            foreach (var stateTransition in stateWithTask.StateTransitions)
            {
                var taskTriggerHandler = stateTransition.TriggerHandler as TaskTriggerHandler;

                if(taskTriggerHandler == null)
                {
                    continue;
                }

                if(taskTriggerHandler.ContainsTask(task))
                {
                    return stateTransition.TransitionDescription.TargetStateName;
                }
            }

            return null;
        }

        private void Awake()
        {
            // Gathered once here, so animators added later are not seen.
            _animators = GetComponentsInChildren<Animator>().ToList();

            foreach (var state in _states)
            {
                foreach (var stateTransition in state.StateTransitions)
                {
                    // Handlers must exist before RefreshState sets a state Active, because that
                    // starts them.
                    stateTransition.SetupTriggerHandler(this);
                }
            }
        }

        private void OnEnable()
        {
            // Stopped on disable, so a quick enable then disable never subscribes or refreshes
            // afterwards.
            _delayedEnableCoroutine = StartCoroutine(DelayedEnable());
        }

        private void OnDisable()
        {
            foreach (var animator in _animators)
            {
                // Rebind resets each animator to its default pose and state.
                animator.Rebind();
            }
            // Forgotten with the animators' state, so re-enabling plays the state's animation again.
            _animatorStateName = null;

            if (_delayedEnableCoroutine != null)
            {
                StopCoroutine(_delayedEnableCoroutine);
            }
            // The null-conditional calls skip unsubscribing and the Disabled event when no
            // EventManager instance exists.
            EventManager.Instance?.RemoveEventListener<TriggeredStateTransitionEvent>(OnTriggeredStateTransitionEvent);
            EventManager.Instance?.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.Disabled, this));
        }

        private void OnTriggeredStateTransitionEvent(TriggeredStateTransitionEvent baseEvent)
        {
            if (CurrentState == null)
            {
                return;
            }

            var transition = baseEvent.Target;

            // Transitions are matched by reference, so completions from other objects or other
            // states are ignored.
            if(!CurrentState.StateTransitions.Contains(transition))
            {
                return;
            }

            PerformTransition(transition.TransitionDescription);
        }

        private IEnumerator DelayedEnable()
        {
            yield return new WaitForEndOfFrame();

            EventManager.Instance.AddEventListener<TriggeredStateTransitionEvent>(OnTriggeredStateTransitionEvent);

            RefreshState();

            EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.Enabled, this));
        }

        private void RefreshState()
        {
            // Computed before the lookup, so the first apply, while CurrentState is still null,
            // counts as a change.
            var stateChanged = CurrentState == null || CurrentState.Name != _currentStateName;

            foreach(var state in _states)
            {
                if(state.Name != _currentStateName)
                {
                    continue;
                }

                CurrentState = state;

                break;
            }

            // If no state has the name, CurrentState keeps any earlier value and only a null
            // result logs an error.
            if(CurrentState == null)
            {
                Debug.LogError("Missing State: " + name);

                return;
            }

            CurrentState.Active = true;


            // Replays only when the animator state name differs from the last one played; e.g. two
            // states both using Idle keep the running animation.
            if (_animators.Count > 0 && _animatorStateName != CurrentState.AnimatorStateName)
            {
                _animatorStateName = CurrentState.AnimatorStateName;

                if (_animationEndCoroutine != null)
                {
                    StopCoroutine(_animationEndCoroutine);
                }

                var animatorStateId = Animator.StringToHash(_animatorStateName);

                // Only the first animator's layer 0 is checked. If the state is missing there,
                // nothing plays and no end check starts.
                if (_animators[0].HasState(0, animatorStateId))
                {
                    foreach (var animator in _animators)
                    {
                        for (var i = 0; i < animator.layerCount; i++)
                        {
                            // Every layer starts at normalized time 0, or at a random point in
                            // 0..1 when the state asks for it.
                            animator.Play(animatorStateId, i, CurrentState.RandomizeAnimatorStartTime ? UnityEngine.Random.Range(0.0f, 1.0f) : 0.0f);
                        }
                    }

                    _animationEndCoroutine = StartCoroutine(CheckForAnimationEnd());
                }
            }

            if(stateChanged)
            {
                EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.StateChanged, this));
            }
        }

        private void PerformTransition(StateTransitionDescription transition)
        {
            // A null or empty target name destroys the object instead of switching state.
            if(string.IsNullOrEmpty(transition.TargetStateName))
            {
                _currentStateName = null;
                CurrentState = null;
                _animatorStateName = null;
                Destroy(gameObject);

                return;
            }

            // The offset is applied first, so a replacement object is placed at the offset
            // position.
            transform.position += transition.TransformOffset;

            if (transition.TargetLevelObject != null)
            {
                var targetLevelObject = Instantiate(transition.TargetLevelObject);

                targetLevelObject.transform.parent = transform.parent;
                targetLevelObject.gameObject.transform.position = transform.position;

                var targetComponent = targetLevelObject.GetComponent<LevelObject>();
                // Written to the field directly: the copy's OnEnable runs inside Instantiate, but
                // its DelayedEnable reads this name only at end of frame.
                targetComponent._currentStateName = transition.TargetStateName;

                // Destroy takes effect later in the frame, so CurrentState is cleared to make any
                // further transition events return early.
                _currentStateName = null;
                CurrentState = null;
                _animatorStateName = null;
                Destroy(gameObject);
            }
            else
            {
                _currentStateName = transition.TargetStateName;
                RefreshState();
            }
        }

        private IEnumerator CheckForAnimationEnd()
        {
            var wait = new WaitForEndOfFrame();

            // Waits frame by frame until layer 0 of the first animator reports the new state.
            while (!_animators[0].GetCurrentAnimatorStateInfo(0).IsName(CurrentState.AnimatorStateName))
            {
                yield return wait;
            }

            var stateInfo = _animators[0].GetCurrentAnimatorStateInfo(0);

            // Zero-length or looping clips never report AnimationEnd.
            if(stateInfo.length == 0 || stateInfo.loop)
            {
                yield break;
            }

            // Waits one clip length from the frame the state was seen; e.g. a 1.5 s clip
            // dispatches about 1.5 s later.
            yield return new WaitForSeconds(stateInfo.length);

            EventManager.Instance.DispatchEvent(new LevelObjectEvent(LevelObjectEventType.AnimationEnd, this));
        }
    }
}
