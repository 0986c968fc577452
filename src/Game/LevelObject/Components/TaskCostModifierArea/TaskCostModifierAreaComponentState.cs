/*
 * Area state that adds a serialized list of task costs to the base area settings. The area
 * component hands this list to each component it affects.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.TaskManagement;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    [System.Serializable]
    public class TaskCostModifierAreaComponentState : AbstractAreaComponentState
    {
        [SerializeField] private List<TaskCost> _additionalCosts;

        public List<TaskCost> AdditionalCosts {
            get { return _additionalCosts; }
        }
    }
}
