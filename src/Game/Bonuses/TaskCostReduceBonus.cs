using System.Collections.Generic;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
    [CreateAssetMenu(
        menuName = "Belmera/Bonus/Task cost reduce bonus")]
    public class TaskCostReduceBonus : Bonus
    {
        /// <summary>
        /// Modifiers that multiply base rate to change it.
        /// </summary>
        [SerializeField]
        private float _costModifier;

        /// <summary>
        /// Tasks that will be affected.
        /// </summary>
        [SerializeField]
        private List<Task> _affectedTasks;

        /// <summary>
        /// Property that returns cost modifier value.
        /// </summary>
        public float CostModifier
        {
            // This value multiplies the task cost, so 0.8 with a cost of 50 gives 40.
            get { return _costModifier; }
        }

        /// <summary>
        /// Is task affected by this bonus or not.
        /// </summary>
        /// <param name="task">Task to check.</param>
        /// <returns>Is this task affected by this bonus.</returns>
        public bool IsTaskAffected(Task task)
        {
            // A task that is not in the list keeps its normal cost.
            return _affectedTasks.Contains(task);
        }
    }
}
