namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
    public partial class WaypointSeekerComponent : BaseComponent<WaypointSeekerComponentState, WaypointSeekerComponentStateType>
    {
        /// <summary>
        /// Entering a state does nothing here.
        /// </summary>
        protected override void ActivateCurrentState() {
            
        }
    }
}
