/*
 * Defines a task asset: its description, base resource costs, follow-up task and target settings.
 * GetCurrentCosts scales the base costs, plus any extra costs on the given level object, by the
 * product of the level's matching cost-reduce bonuses. IsTaskAvailable checks each resulting cost
 * against the level's resource counts.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Localization;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [CreateAssetMenu(menuName = "Belmera/Task/New Task", fileName = "Task")]
    public class Task : ScriptableObject
    {
        [SerializeField, LocalizationKey] private string _taskDescription;
        [SerializeField] private List<TaskCost> _taskCostsNew;
        [SerializeField] private Task _nextTask;
        [SerializeField] private TaskTargetType _targetType;
        [SerializeField, HideInInspector] private TagCollection _targetTags;
        [SerializeField, HideInInspector] private int _targetPrefabId;
        [SerializeField, HideInInspector] private int _targetInstanceId;

        /// <summary>
        /// Reused buffer returned by GetCurrentCosts; each call clears and refills it, so a
        /// sequence returned earlier changes on the next call.
        /// </summary>
        private List<TaskCost> _currentTaskCosts;

        public TaskTargetType TargetType => _targetType;
        public ITagCollection TargetTags => _targetTags;
        public int TargetInstanceId => _targetInstanceId;
        public int TargetPrefabId => _targetPrefabId;
        public string TaskDescription => _taskDescription;
        public Task NextTask => _nextTask;
        
        public IEnumerable<TaskCost> GetCurrentCosts(LevelObject.LevelObject targetLevelObject)
        {
            if (_currentTaskCosts == null)
            {
                _currentTaskCosts = new List<TaskCost>();
            }
            
            IEnumerable<TaskCostReduceBonus> costReduceBonuses =
                Level.Level.Instance.GetBonuses<TaskCostReduceBonus>();

            // Bonuses multiply: two matching bonuses with modifiers 0.8 and 0.5 give 0.4, so a
            // base cost of 10 becomes 4. With no matching bonus the modifier stays 1.
            float totalModifier = costReduceBonuses
                .Where(costReduceBonus => costReduceBonus.IsTaskAffected(this))
                .Aggregate(1f, (current, costReduceBonus) => current * costReduceBonus.CostModifier);

            _currentTaskCosts.Clear();
            foreach (TaskCost taskCost in _taskCostsNew)
            {
                _currentTaskCosts.Add(new TaskCost(taskCost, totalModifier));
            }

            // Extra costs from the level object's modifier component get the same bonus scaling as
            // the base costs.
            TaskCostModifierComponent costModifierComponent =
                targetLevelObject.GetComponent<TaskCostModifierComponent>();
            if (costModifierComponent == null)
            {
                return _currentTaskCosts;
            }

            foreach (TaskCost taskCost in costModifierComponent.AdditionalTaskCosts)
            {
                _currentTaskCosts.Add(new TaskCost(taskCost, totalModifier));
            }

            return _currentTaskCosts;
        }

        public bool IsTaskAvailable(LevelObject.LevelObject targetLevelObject)
        {
            // An empty cost list counts as available.
            return GetCurrentCosts(targetLevelObject).All(cost => cost.IsAvailable());
        }
    }
}
