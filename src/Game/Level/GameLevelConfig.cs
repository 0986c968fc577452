/*
 * Holds a level's serialized setup: whether resources are limited, cheat resource names, and the
 * win, _looseConditions, dialog and tutorial condition lists. It exposes them through
 * LevelConfig's overridden read-only properties, and the properties hand out the stored lists
 * themselves rather than copies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.Level {
    /// <summary>
    /// Level setup asset with its resource rules and condition sets.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Level/New level config", fileName = "LevelConfig")]
    public class GameLevelConfig : LevelConfig {
        [SerializeField]
        private bool _resourcesAreLimited;
        [SerializeField]
        private List<string> _cheatResourcesNames;
        [SerializeField]
        private List<CancelableLevelCondition> _winConditions;
        [SerializeField]
        private List<LevelCondition> _looseConditions;
        [SerializeField]
        private List<LevelCondition> _dialogs;
        [SerializeField]
        private List<LevelCondition> _tutorials;

        public override bool ResourcesAreLimited {
            get { return _resourcesAreLimited; }
        }

        public override IEnumerable<string> CheatResourcesNames {
            get { return _cheatResourcesNames; }
        }

        /// <summary>
        /// The items are stored as CancelableLevelCondition but are handed out as plain
        /// LevelCondition.
        /// </summary>
        public override IEnumerable<LevelCondition> WinConditions {
            get { return _winConditions; }
        }

        public override IEnumerable<LevelCondition> LooseConditions {
            get { return _looseConditions; }
        }

        public override IEnumerable<LevelCondition> Dialogs {
            get { return _dialogs; }
        }

        public override IEnumerable<LevelCondition> Tutorials {
            get { return _tutorials; }
        }
    }
}
