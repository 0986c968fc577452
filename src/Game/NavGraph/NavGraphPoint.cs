using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    /// <summary>
    /// Circle placed on the graph; obstacles block the edges they cross, and the others only record
    /// where they cross them.
    /// </summary>
    public class NavGraphPoint : MonoBehaviour
    {
        [SerializeField] private Vector2 _center;
        [SerializeField] private float _radius;
        [SerializeField] private bool _obstacle;
        
        private Dictionary<int, float[]> _affectedEdges;

        public float Radius => _radius;
        public bool Obstacle => _obstacle;
        
        /// <summary>
        /// Contains *edge index* to ((position).x) and ((position).y) (value in range [0; 1]) of edge intersection with this <see cref='NavGraphPoint'/>.
        /// </summary>
        /// <remarks>
        /// Apparently sometimes the point is tangential to an edge, so only one intersection is added.
        /// </remarks>
        public Dictionary<int, float[]> AffectedEdges => _affectedEdges;
        public Vector2 Center => _center;
        
        private void Awake()
        {
            _affectedEdges = new Dictionary<int, float[]>();
        }

        private void OnEnable()
        {
            NavGraph.Instance?.AddPoint(this);
        }

        private void OnDisable()
        {
            NavGraph.Instance?.RemovePoint(this);
        }

        private void Update()
        {
            // After a move, the point is taken out of the graph and added again so its
            // intersections are recomputed.
            if (!transform.hasChanged)
            {
                return;
            }

            transform.hasChanged = false;
            OnDisable();
            OnEnable();
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = _obstacle ? NavGraphSettings.Instance.ObstacleGizmoPointColor : NavGraphSettings.Instance.PointGizmoColor;

            Vector2 center = transform.position;
            center += _center;
            
            Gizmos.DrawWireSphere(center, _radius);
        }
    }
}
