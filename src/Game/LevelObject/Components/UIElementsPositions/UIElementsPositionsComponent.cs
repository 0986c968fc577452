/*
 * Maps UI element prefabs to their placement for the current state. Activation fills a dictionary
 * from the state's list, deactivation empties it, and GetUIElementPositionFor looks up a prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    [DisallowMultipleComponent]
    public class UIElementsPositionsComponent : BaseComponent<UIElementsPositionsComponentState, UIElementsPositionsComponentStateType>
    {
        private Dictionary<GameObject, UIElementPosition> _activeElementPositions;

        protected override void Awake()
        {
            base.Awake();
            _activeElementPositions = new Dictionary<GameObject, UIElementPosition>();
        }

        protected override void ActivateCurrentState()
        {
            foreach (var elementPosition in CurrentState.ElementsPositions) {
                // Dictionary.Add throws on a repeated or null prefab, so each prefab may appear
                // only once per state and must be set.
                _activeElementPositions.Add(elementPosition.ElementPrefab, elementPosition);   
            }
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            _activeElementPositions.Clear();
        }

        public UIElementPosition GetUIElementPositionFor(GameObject elementPrefab)
        {
            // Returns null for a prefab that has no entry in the current state, or when no state
            // is active.
            return _activeElementPositions.ContainsKey(elementPrefab) ? _activeElementPositions[elementPrefab] : null;
        }
    }
}
