/*
 * State holding the list of UI element placements that UIElementsPositionsComponent loads on
 * activation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.UIElementsPositions
{
    [System.Serializable]
    public class UIElementsPositionsComponentState : BaseComponentState<UIElementsPositionsComponentStateType>
    {
        [SerializeField] private List<UIElementPosition> _elementsPositions;

        public List<UIElementPosition> ElementsPositions
        {
            get { return _elementsPositions; }
        }
    }
}
