/*
 * Holds per-state tooltip data without acting on state changes: all three activation hooks are
 * empty. Readers pull the active state through GetCurrentState, and each GameObject can have only
 * one of these components.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Tooltip
{
    [DisallowMultipleComponent]
    public class TooltipComponent : BaseComponent<TooltipComponentState, TooltipComponentStateType>
    {
        public TooltipComponentState GetCurrentState()
        {
            return CurrentState;
        }

        protected override void ActivateCurrentState()
        {
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
        }
    }
}
