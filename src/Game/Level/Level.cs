/*
 * Runs one scene's level as a singleton. It tracks level time, enabled level objects, bonuses and
 * per-level resource counts, and turns mouse input into MouseOver, MouseOut, MouseDown and MouseUp
 * events for the highest-priority handler under the cursor. Init copies the config's resources and
 * starts its conditions listening. A Complete LevelConditionEvent for a win or loose condition
 * marks the level complete, after which Update stops advancing time and handling the mouse.
 * Resource changes first pass through freeze bonuses, then go to the player profile for persistent
 * resources or to the level's own limited counts. When Cheats.Enabled, OnGUI adds hotkeys and a
 * window for game speed and resources.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level {
    public abstract class Level : SceneSingleton<Level> {
        /// <summary>
        /// The order matters: DrawDebugMenu casts this enum to and from the SelectionGrid index, so
        /// Slow, Normal and Fast must stay 0, 1 and 2 to match the button labels.
        /// </summary>
        private enum CheatSpeed {
            Slow,
            Normal,
            Fast
        }

        [SerializeField]
        private LevelConfig _levelConfig;

        private bool _started;

        private bool _complete;

        private bool _paused;

        /// <summary>
        /// Objects currently enabled, kept up to date only from LevelObjectEvents and read by the
        /// tag queries below.
        /// </summary>
        private HashSet<LevelObject.LevelObject> _levelObjects;

        /// <summary>
        /// Holds active bonuses other than LevelTimeBonus, which AddBonus applies at once instead
        /// of storing.
        /// </summary>
        private HashSet<Bonus> _bonuses;

        private bool _ignoreMouse;
        /// <summary>
        /// The handler that last got MouseOver; Update compares it each frame so MouseOut and
        /// MouseOver are sent only on a change.
        /// </summary>
        private IOnLevelMouseHandler _activeMouseHandler;
        /// <summary>
        /// Caches GetComponent per hit collider, including null for colliders without a handler, so
        /// each collider is looked up once.
        /// </summary>
        private Dictionary<Collider2D, IOnLevelMouseHandler> _onLevelMouseHandlerByCollider;
        /// <summary>
        /// Runtime copies of the config's resources, plus any entries GetLevelResource adds later.
        /// </summary>
        private List<LimitedResourceValue> _onLevelResources;

        public bool IgnoreMouse {
            get { return _ignoreMouse; }
            set { _ignoreMouse = value; }
        }

        /// <summary>
        /// Advanced only in Update while started, unpaused and not complete, scaled by time speed
        /// bonuses; AddBonus can wind it back.
        /// </summary>
        public float CurrentLevelTime { get; private set; }

        public bool Complete {
            get { return _complete; }
        }

        public bool Started {
            get { return _started; }
            set {
                _started = value;

                // Only setting true dispatches LevelStarted; setting false just stops level time
                // from advancing.
                if (_started) {
                    EventManager.Instance.DispatchEvent(new LevelEvent(LevelEventType.LevelStarted));
                }
            }
        }

        public bool Paused {
            get { return _paused; }
            set {
                AudioListener.pause = value;
                _paused = value;
                // Unpausing always restores a scale of 1, so a cheat speed only returns when
                // CheckCheatSpeed next runs.
                Time.timeScale = _paused ? 0 : 1;

                EventManager.Instance.DispatchEvent(new LevelEvent(_paused ? LevelEventType.LevelPaused : LevelEventType.LevelUnPaused));
            }
        }

        public LevelConfig LevelConfig {
            get { return _levelConfig; }
        }

        protected override void Init() {
            CurrentLevelTime = 0;
            _onLevelMouseHandlerByCollider = new Dictionary<Collider2D, IOnLevelMouseHandler>();
            _levelObjects = new HashSet<LevelObject.LevelObject>();
            _bonuses = new HashSet<Bonus>();

            // These listeners are registered before _levelConfig.Start below, because a condition
            // already met at start dispatches Complete from inside StartListen and would otherwise
            // be missed.
            EventManager.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            EventManager.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);

            _onLevelResources = new List<LimitedResourceValue>();

            // Each entry is copied, so counts and limits changed during play leave the config's
            // own list untouched.
            foreach (var resource in _levelConfig.OnLevelResources) {
                var onLevelResource = new LimitedResourceValue() {
                    ResourceLimit = resource.ResourceLimit,
                    Count = resource.Count,
                    Resource = resource.Resource
                };

                _onLevelResources.Add(onLevelResource);
            }

            // Unlimited levels lift every starting limit to int.MaxValue, so clamping in
            // ModifyResourceCount then in effect only keeps counts at 0 or above.
            if (!_levelConfig.ResourcesAreLimited) {
                foreach (var onLevelResource in _onLevelResources) {
                    onLevelResource.ResourceLimit = int.MaxValue;
                }
            }

            _levelConfig.Start();

            if (Debug.isDebugBuild) {
                var timingDebugger = TimingDebugger.Instance;
            }
        }

        protected override void OnDestroy() {
            // Unregistering is skipped when no EventManager instance exists.
            if (EventManager.Instance != null) {
                EventManager.Instance.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
                EventManager.Instance.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            }

            // Restores normal time so a pause or cheat speed does not outlast the level.
            Time.timeScale = 1;
            _levelConfig.Stop();
            base.OnDestroy();
        }

        /// <summary>
        /// The set is only changed for Enabled and Disabled events; every other subtype is ignored.
        /// </summary>
        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent) {
            if (levelObjectEvent.EventSubtype == LevelObjectEventType.Enabled && !_levelObjects.Contains(levelObjectEvent.Target)) {
                _levelObjects.Add(levelObjectEvent.Target);
            } else if (levelObjectEvent.EventSubtype == LevelObjectEventType.Disabled && _levelObjects.Contains(levelObjectEvent.Target)) {
                _levelObjects.Remove(levelObjectEvent.Target);
            }
        }

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent) {
            // Once _complete is set, later condition events are ignored, so the level ends once,
            // won or lost; Update and CancelComplete subtypes never reach the checks below.
            if (_complete || levelConditionEvent.EventSubtype != LevelConditionEventType.Complete) {
                return;
            }

            if (_levelConfig.WinConditions.Contains(levelConditionEvent.Target)) {
                // A win needs every win condition complete, so only the last one to finish raises
                // LevelComplete; by contrast, any single loose condition fails the level.
                if (_levelConfig.WinConditions.Any(levelGoal => !levelGoal.IsComplete)) {
                    return;
                }

                _complete = true;
                EventManager.Instance.DispatchEvent(new LevelEvent(LevelEventType.LevelComplete));
            } else if (_levelConfig.LooseConditions.Contains(levelConditionEvent.Target)) {
                EventManager.Instance.DispatchEvent(new LevelEvent(LevelEventType.LevelFailed));
                _complete = true;
            }
        }

        public bool IsTaskAllowed(TaskManagement.Task task) {
            // No restriction list means every task is allowed.
            if (_levelConfig.RestrictedTasks == null) {
                return true;
            }

            return !_levelConfig.RestrictedTasks.Contains(task);
        }


        public float GetResourceCount(Resource resource) {
            // Persistent resources are stored by name in the active PlayerProfile and have no
            // level limit entry.
            if (resource.Persistent) {
                return ProfileManager.Instance.GetActiveProfile<PlayerProfile>().GetPersistentResourceCount(resource.name);
            }

            return GetLevelResource(resource).Count;
        }

        /// <summary>
        /// Asking about an unknown resource registers it with an unlimited limit through
        /// GetLevelResource.
        /// </summary>
        public int GetResourceLimit(Resource resource) {
            return GetLevelResource(resource).ResourceLimit;
        }

        public void ModifyResourceLimit(Resource resource, int limitModifier) {
            var onLevelResource = GetLevelResource(resource);
            // Summing in long avoids int overflow: a limit of int.MaxValue plus 5 stays
            // int.MaxValue, and a limit of 3 plus -10 becomes 0.
            onLevelResource.ResourceLimit = (int) System.Math.Clamp((long) onLevelResource.ResourceLimit + limitModifier, 0, int.MaxValue);

            EventManager.Instance?.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ResourceLimitChanged, onLevelResource));

            // When the new limit falls below the count, the count is cut down to it and a
            // ResourceValueChanged event follows the limit event.
            if (onLevelResource.Count <= onLevelResource.ResourceLimit) {
                return;
            }

            onLevelResource.Count = onLevelResource.ResourceLimit;
            EventManager.Instance?.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ResourceValueChanged, onLevelResource));
        }

        public void ModifyResourceCount(ResourceValue resourceValue) {
            ModifyResourceCount(resourceValue.Resource, resourceValue.Count);
        }

        public void ModifyResourceCount(Resource resource, float count) {
            // Any matching freeze bonus can cancel the whole change: FreezeAll blocks both
            // directions, FreezeDecrease only negative counts and FreezeIncrement only positive
            // ones.
            var levelResourceFreezeBonuses = GetBonuses<LevelResourceFreezeBonus>();

            foreach (var resourceFreezeBonus in levelResourceFreezeBonuses) {
                if (!resourceFreezeBonus.IsResourceAffected(resource)) {
                    continue;
                }

                if (resourceFreezeBonus.FreezeBonusType == LevelResourceFreezeBonusType.FreezeAll) {
                    return;
                }

                if (resourceFreezeBonus.FreezeBonusType == LevelResourceFreezeBonusType.FreezeDecrease && count < 0) {
                    return;
                }

                if (resourceFreezeBonus.FreezeBonusType == LevelResourceFreezeBonusType.FreezeIncrement && count > 0) {
                    return;
                }
            }

            if (resource.Persistent) {
                // Persistent counts have a floor of 0 but no limit, and the result is written
                // straight back to the profile without an event.
                var newPersistentCount = Mathf.Clamp(ProfileManager.Instance.GetActiveProfile<PlayerProfile>().GetPersistentResourceCount(resource.name) + count, 0,
                    float.MaxValue);

                ProfileManager.Instance.GetActiveProfile<PlayerProfile>().SavePersistentResourceCount(resource.name, newPersistentCount);
                return;
            }

            var onLevelResource = GetLevelResource(resource);
            // For example, count 8 with limit 10 plus 5 gives 10, and plus -20 gives 0.
            onLevelResource.Count = Mathf.Clamp(onLevelResource.Count + count, 0f, onLevelResource.ResourceLimit);

            EventManager.Instance?.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ResourceValueChanged, onLevelResource));

            var workerResource = resource as WorkerResource;

            if (workerResource == null) {
                return;
            }

            // The same amount is applied to each resource this worker also acts as, and each one
            // goes through its own freeze check.
            foreach (var alsoCanActAsResource in workerResource.AlsoCanActAs) {
                ModifyResourceCount(alsoCanActAsResource, count);
            }
        }

        /// <summary>
        /// Finds the runtime entry by resource reference. A resource missing from the config gets a
        /// new entry with count 0 and limit int.MaxValue, so callers never receive null.
        /// </summary>
        private LimitedResourceValue GetLevelResource(Resource resource) {
            var levelResource = _onLevelResources.FirstOrDefault(onLevelResource => onLevelResource.Resource == resource);

            if (levelResource != null) {
                return levelResource;
            }

            levelResource = new LimitedResourceValue() {
                Resource = resource,
                Count = 0f,
                ResourceLimit = int.MaxValue
            };

            _onLevelResources.Add(levelResource);

            return levelResource;
        }

        private float _lastKeyUpTime;
        private bool _timingDebugShow;
        private bool _debugMenuShow;
        private CheatSpeed _debugCheatSpeed = CheatSpeed.Normal;

        private void Update() {
            // A paused or finished level neither advances time nor processes the mouse.
            if (_paused || _complete) {
                return;
            }

            if (_started) {
                var levelTimeBonuses = GetBonuses<LevelTimeSpeedBonus>();
                // Speed bonuses multiply: modifiers 2 and 0.5 give 1, and with no bonuses the
                // factor stays 1.
                var timeModifier = levelTimeBonuses.Aggregate(1f, (current, levelTimeSpeedBonus) => current * levelTimeSpeedBonus.SpeedModifier);
                CurrentLevelTime += Time.deltaTime * timeModifier;
            }

            if (_ignoreMouse) {
                return;
            }

            var mousePosition = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            // A zero-length ray at the cursor's world point returns every 2D collider overlapping
            // that point.
            var raycastHits = Physics2D.RaycastAll(mousePosition, Vector2.zero, 0f);

            // Starting at -1 means a handler becomes active only with a priority of 0 or more.
            var maxPriority = -1;
            IOnLevelMouseHandler newActiveMouseHandler = null;

            for (var i = 0; i < raycastHits.Length; i++) {
                if (!_onLevelMouseHandlerByCollider.ContainsKey(raycastHits[i].collider)) {
                    _onLevelMouseHandlerByCollider.Add(raycastHits[i].collider, raycastHits[i].collider.GetComponent<IOnLevelMouseHandler>());
                }

                var onLevelMouseHandler = _onLevelMouseHandlerByCollider[raycastHits[i].collider];

                if (onLevelMouseHandler == null) {
                    continue;
                }

                var priority = onLevelMouseHandler.GetMouseHandlerPriority();

                // On a tie the earlier hit is kept, since an equal priority is skipped.
                if (priority <= maxPriority) {
                    continue;
                }

                maxPriority = priority;
                newActiveMouseHandler = onLevelMouseHandler;
            }

            // MouseOut for the old handler is sent before MouseOver for the new one.
            if (newActiveMouseHandler != _activeMouseHandler) {
                if (_activeMouseHandler != null) {
                    EventManager.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.MouseOut, _activeMouseHandler));
                }

                if (newActiveMouseHandler != null) {
                    EventManager.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.MouseOver, newActiveMouseHandler));
                }

                _activeMouseHandler = newActiveMouseHandler;
            }

            if (_activeMouseHandler == null) {
                return;
            }

            // Clicks go only to the handler under the cursor this frame.
            if (Input.GetMouseButtonDown(0)) {
                EventManager.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.MouseDown, newActiveMouseHandler));
            }

            if (Input.GetMouseButtonUp(0)) {
                EventManager.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.MouseUp, newActiveMouseHandler));
            }
        }

        public HashSet<LevelObject.LevelObject> LevelObjects {
            get { return _levelObjects; }
        }

        public int GetLevelObjectsCountByTags(IEnumerable<string> tags) {
            var count = 0;

            foreach (var levelObject in _levelObjects) {
                if (levelObject.TagCollection.Contains(tags)) {
                    count++;
                }
            }

            return count;
        }

        public LevelObject.LevelObject GetLevelObjectByTags(IEnumerable<string> tags) {
            // Returns the first match in HashSet enumeration order, which is not defined, or null
            // if nothing matches.
            foreach (var levelObject in _levelObjects) {
                if (levelObject.TagCollection.Contains(tags)) {
                    return levelObject;
                }
            }

            return null;
        }

        /// <summary>
        /// The caller's list is cleared and refilled so one list can be reused across calls.
        /// </summary>
        public void GetLevelObjectsByTags(IEnumerable<string> tags, ref List<LevelObject.LevelObject> collection) {
            collection.Clear();

            foreach (var levelObject in _levelObjects) {
                if (levelObject.TagCollection.Contains(tags)) {
                    collection.Add(levelObject);
                }
            }
        }

        public void AddBonus(Bonus bonus) {
            // Time bonuses are applied once and not stored. They subtract from elapsed level time
            // with a floor of 0, so 30 seconds minus a 45-second bonus gives 0.
            if (bonus is LevelTimeBonus timeBonus) {
                CurrentLevelTime -= timeBonus.BonusTime;

                if (CurrentLevelTime < 0) {
                    CurrentLevelTime = 0;
                }

                return;
            }

            _bonuses.Add(bonus);
        }

        public void RemoveBonus(Bonus bonus) {
            _bonuses.Remove(bonus);
        }

        public IEnumerable<T> GetBonuses<T>() where T : Bonus {
            // Filters by runtime type, so asking for a base bonus type also returns its
            // subclasses.
            return _bonuses.OfType<T>();
        }

        private void OnGUI() {
            if (!Cheats.Enabled || _paused) {
                return;
            }

            // OnGUI can run several times in a frame while GetKeyUp stays true for that frame. The
            // Time.time check lets each release act once, and only the first matching key in a
            // pass is handled.
            if (Input.GetKeyUp(KeyCode.W) && _lastKeyUpTime < Time.time) {
                _debugMenuShow = !_debugMenuShow;
                _lastKeyUpTime = Time.time;
            }

            if (Input.GetKeyUp(KeyCode.C) && _lastKeyUpTime < Time.time) {
                AddAllResources();
                _lastKeyUpTime = Time.time;
            }

            if (Input.GetKeyUp(KeyCode.T) && _lastKeyUpTime < Time.time) {
                TimingDebugger.Instance.ShowInfo = !TimingDebugger.Instance.ShowInfo;
                _lastKeyUpTime = Time.time;
            }

            if (Input.GetKeyUp(KeyCode.S) && _lastKeyUpTime < Time.time) {
                _debugCheatSpeed = _debugCheatSpeed == CheatSpeed.Fast ? CheatSpeed.Normal : CheatSpeed.Fast;
                CheckCheatSpeed();
                _lastKeyUpTime = Time.time;
            }

            if (!_debugMenuShow) {
                return;
            }

            // Anchored at the top-right edge and 200 wide; a height of 0 lets GUILayout size the
            // window to its content.
            GUILayout.Window(1002, new Rect(Screen.width - 200, 0, 200, 0), DrawDebugMenu, "Cheats");
        }

        private void DrawDebugMenu(int id) {
            GUILayout.Label("Game speed:");

            // Runs on every GUI pass, so the chosen speed is reapplied whenever the menu draws.
            _debugCheatSpeed = (CheatSpeed)GUILayout.SelectionGrid((int)_debugCheatSpeed, new[] { "Slow", "Normal", "Fast" }, 3);

            CheckCheatSpeed();

            GUILayout.Label("Add resource:");

            foreach (var onLevelResource in _onLevelResources) {
                // Only resources named in the config's CheatResourcesNames get buttons.
                if (!_levelConfig.CheatResourcesNames.Contains(onLevelResource.Resource.name)) {
                    continue;
                }

                GUILayout.BeginHorizontal();

                GUILayout.Label(string.Format("Add {0}:", onLevelResource.Resource.name));

                if (GUILayout.Button("10")) ModifyResourceCount(onLevelResource.Resource, 10f);
                if (GUILayout.Button("100")) ModifyResourceCount(onLevelResource.Resource, 100f);
                if (GUILayout.Button("1000")) ModifyResourceCount(onLevelResource.Resource, 1000f);

                GUILayout.EndHorizontal();
            }

            if (GUILayout.Button("Add 1000 for all")) {
                AddAllResources();
            }

            if (GUILayout.Button("Close")) {
                _debugMenuShow = false;
            }
        }

        /// <summary>
        /// Adds 1000 of every cheat resource through ModifyResourceCount, so freeze bonuses and
        /// limits still apply.
        /// </summary>
        private void AddAllResources() {
            if (!Cheats.Enabled) {
                return;
            }

            foreach (var levelResource in _onLevelResources) {
                if (levelResource == null || levelResource.Resource == null || !_levelConfig.CheatResourcesNames.Contains(levelResource.Resource.name)) {
                    continue;
                }

                ModifyResourceCount(levelResource.Resource, 1000f);
            }
        }

        private void CheckCheatSpeed() {
            if (!Cheats.Enabled) {
                return;
            }

            // While paused, the scale stays 0 whatever speed is chosen.
            if (_paused) {
                Time.timeScale = 0;

                return;
            }

            switch (_debugCheatSpeed) {
                case CheatSpeed.Slow:
                    Time.timeScale = 0.2f;

                    break;
                case CheatSpeed.Normal:
                    Time.timeScale = 1f;

                    break;
                case CheatSpeed.Fast:
                    Time.timeScale = 3f;

                    break;
            }
        }
    }
}
