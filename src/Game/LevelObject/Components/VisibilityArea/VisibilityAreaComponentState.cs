/*
 * Area state that adds a VisibilityAreaEffect. A Show effect makes the objects it covers visible,
 * even when other areas also cover them.
 */
using Belmera.Game.LevelObject.Components.Common.Areas;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
    [System.Serializable]
    public class VisibilityAreaComponentState : AbstractAreaComponentState
    {
        [SerializeField] private VisibilityAreaEffect _visibilityAreaEffect;

        public VisibilityAreaEffect VisibilityAreaEffect {
            get { return _visibilityAreaEffect; }
        }
    }
}
