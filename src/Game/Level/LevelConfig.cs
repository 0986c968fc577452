/*
 * Level settings asset. It holds starting resources and restricted tasks, while subclasses supply
 * the limit mode, cheat resource names and four groups of LevelConditions. Start and Stop call
 * StartListen and StopListen on the win, loose, dialog and tutorial groups in that order. Level
 * calls Start from Init and Stop from OnDestroy.
 */
using System.Collections.Generic;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level {
    public abstract class LevelConfig : ScriptableObject {
        [SerializeField]
        private List<LimitedResourceValue> _onLevelResources;
        [SerializeField]
        private List<TaskManagement.Task> _restrictedTasks;

        public List<LimitedResourceValue> OnLevelResources {
            get { return _onLevelResources; }
        }
        
        public List<TaskManagement.Task> RestrictedTasks {
            get { return _restrictedTasks; }
        }
        
        public abstract bool ResourcesAreLimited { get; }

        public abstract IEnumerable<string> CheatResourcesNames { get; }

        public abstract IEnumerable<LevelCondition> WinConditions { get; }

        public abstract IEnumerable<LevelCondition> LooseConditions { get; }

        public abstract IEnumerable<LevelCondition> Dialogs { get; }

        public abstract IEnumerable<LevelCondition> Tutorials { get; }

        public void Start() {
            foreach (var goal in WinConditions) {
                goal.StartListen();
            }

            foreach (var goal in LooseConditions) {
                goal.StartListen();
            }

            foreach (var goal in Dialogs) {
                goal.StartListen();
            }

            foreach (var goal in Tutorials) {
                goal.StartListen();
            } 
        }

        public void Stop() {
            foreach (var goal in WinConditions) {
                goal.StopListen();
            }

            foreach (var goal in LooseConditions) {
                goal.StopListen();
            }

            foreach (var goal in Dialogs) {
                goal.StopListen();
            }

            foreach (var goal in Tutorials) {
                goal.StopListen();
            } 
        }
    }
}
