/*
 * Once activation completes, adds its configured costs to every TaskCostModifierComponent in its
 * areas, then announces Modified. On deactivation it takes those costs back. Which components
 * count as affected comes from the base area class.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Common.Areas;
using Belmera.Game.LevelObject.Components.TaskCostModifier;
using Belmera.Utils.Singleton;

namespace Belmera.Game.LevelObject.Components.TaskCostModifierArea
{
    public class TaskCostModifierAreaComponent : AbstractAreaComponent<TaskCostModifierAreaComponentState, TaskCostModifierComponent>
    {
        protected override void OnActivationComplete()
        {
            base.OnActivationComplete();
            
            foreach (var affectedComponent in AffectedComponents) {
                // A component without a current state ignores this call, so it gets none of these
                // costs.
                affectedComponent.Modify(CurrentState.AdditionalCosts);
            }
            
            EventManager.Instance.DispatchEvent(new TaskCostModifierAreaComponentEvent(TaskCostModifierAreaComponentEventType.Modified, this));
        }

        /// <summary>
        /// Takes back the costs this area added; those added by other areas stay.
        /// </summary>
        protected override void DeactivateCurrentState()
        {
            base.DeactivateCurrentState();
            
            foreach (var affectedComponent in AffectedComponents) {
                foreach (var additionalCost in CurrentState.AdditionalCosts) {
                    // List.Remove drops only the first equal entry, so a cost handed out twice is
                    // taken back once for each deactivation.
                    affectedComponent.AdditionalTaskCosts.Remove(additionalCost);
                }
            }
        }
    }
}
