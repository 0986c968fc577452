/*
 * Holds editor and gizmo colours, the vertex handle size and a list of directions for the nav
 * graph tools. Instance loads the asset named "NavGraphSettings" from a Resources folder on first
 * use and caches it.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Belmera.Game.NavGraph
{
    public class NavGraphSettings : ScriptableObject
    {
        [SerializeField] private float _vertexEditorSize;
        [SerializeField] private float[] _possibleDirections;
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the previous field names.
        /// </summary>
        [FormerlySerializedAs("_normalColor")] [SerializeField] private Color _normalEditorColor;
        [SerializeField] private Color _normalGizmoColor;
        [SerializeField] private Color _selectedColor;
        [FormerlySerializedAs("_pointColor")] [SerializeField] private Color _pointEditorColor;
        [SerializeField] private Color _pointGizmoColor;
        [FormerlySerializedAs("_obstaclePointColor")] [SerializeField] private Color _obstacleEditorPointColor;
        [SerializeField] private Color _obstacleGizmoPointColor;

        [SerializeField] private Color _agentColor;

        private static NavGraphSettings _instance;

        public float VertexEditorSize => _vertexEditorSize;

        public Color NormalEditorColor => _normalEditorColor;

        public Color SelectedColor => _selectedColor;

        public Color PointEditorColor => _pointEditorColor;

        public Color ObstacleEditorPointColor => _obstacleEditorPointColor;

        public Color AgentColor => _agentColor;

        public Color NormalGizmoColor => _normalGizmoColor;

        public Color PointGizmoColor => _pointGizmoColor;

        public Color ObstacleGizmoPointColor => _obstacleGizmoPointColor;

        public float[] PossibleDirections => _possibleDirections;

        public static NavGraphSettings Instance
        {
            get
            {
                // Unity's overloaded comparison treats a destroyed asset as null, so it is loaded
                // again.
                if (_instance != null)
                {
                    return _instance;
                }

                // Resources.Load returns null if no such asset exists. Nothing is cached then, so
                // each access tries again.
                _instance = UnityEngine.Resources.Load<NavGraphSettings>("NavGraphSettings");
                return _instance;
            }
        }
    }
}
