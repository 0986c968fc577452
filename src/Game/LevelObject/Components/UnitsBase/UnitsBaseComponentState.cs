/*
 * Empty state that only carries its state type from the base class.
 */
namespace Belmera.Game.LevelObject.Components.UnitsBase
{
    [System.Serializable]
    public class UnitsBaseComponentState : BaseComponentState<UnitsBaseStateType>
    {
        
    }
}
