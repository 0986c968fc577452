/*
 * Switches sets of GameObjects with the component's state: activating a state turns on every
 * GameObject that state lists, and deactivating it turns the same objects off.
 * OnActivationComplete adds nothing.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
    public class StatedGameObjectsComponent : BaseComponent<StatedGameObjectsComponentState, StatedGameObjectsComponentStateType>
    {
        protected override void ActivateCurrentState() {
            ActivateCurrentStateGameObjects();
        }

        protected override void OnActivationComplete() {
        }

        protected override void DeactivateCurrentState() {
            DeactivateCurrentStateGameObjects();
        }

        private void ActivateCurrentStateGameObjects() {
            // Objects that the current state does not list are left untouched here.
            foreach (GameObject stateGameObject in CurrentState.GameObjects) {
                stateGameObject.SetActive(true);
            }
        }

        private void DeactivateCurrentStateGameObjects() {
            foreach (GameObject stateGameObject in CurrentState.GameObjects) {
                stateGameObject.SetActive(false);
            }
        }
    }
}
