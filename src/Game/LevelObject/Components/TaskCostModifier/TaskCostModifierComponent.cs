/*
 * Collects extra task costs for its object from the areas that cover its position. Areas pass
 * their costs in through Modify while this component has a state. The list is emptied on
 * deactivation or by Clear, and other code reads it through AdditionalTaskCosts.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.TaskCostModifier
{
    public class TaskCostModifierComponent : BaseComponent<TaskCostModifierComponentState, TaskCostModifierComponentStateType>, IComponentAffectedByArea
    {
        private List<TaskCost> _additionalTaskCosts;  
            
        public Vector3 AffectedPoint {
            get { return transform.position; }
        }

        public List<TaskCost> AdditionalTaskCosts {
            get { return _additionalTaskCosts; }
        }

        protected override void Awake()
        {
            base.Awake();
            _additionalTaskCosts = new List<TaskCost>();
        }
        
        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            // Empties the whole list, including costs added by areas that are still active.
            _additionalTaskCosts.Clear();
        }

        public void Modify(IEnumerable<TaskCost> additionalTaskCosts)
        {
            // Costs that arrive while there is no current state are dropped, not queued.
            if (CurrentState == null) {
                return;
            }
            
            _additionalTaskCosts.AddRange(additionalTaskCosts);
        }

        public void Clear()
        {
            _additionalTaskCosts.Clear();
        }
    }
}
