/*
 * Empty state that only carries its state type from the base class.
 */
using System;

namespace Belmera.Game.LevelObject.Components.Visibility
{
    [Serializable]
    public class VisibilityComponentState : BaseComponentState<VisibilityComponentStateType>
    {
        
    }
}
