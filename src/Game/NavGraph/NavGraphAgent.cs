/*
 * Keeps its object snapped onto the NavGraph and walks it along paths. It also acts as a one-entry
 * read-only dictionary from its current edge to a one-element position array, so it can be passed
 * to NavGraph.GetPath directly as the start. Setting Destination snaps the agent, requests a path
 * and takes the first waypoint. Update then spends each frame's travel distance across waypoints,
 * or re-snaps while idle.
 */
using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public class NavGraphAgent : MonoBehaviour, IReadOnlyDictionary<int, float[]>
    {
        [SerializeField] private Vector2 _center;
        public float SpeedBonus;

        private float _speed;

        public float Speed
        {
            get => _speed;
            set => _speed = value;
        }

        private int _edgeIndex;
        /// <summary>
        /// One-element array holding the fraction along _edgeIndex. It is reused as the dictionary
        /// value and created in Awake before the first snap writes into it.
        /// </summary>
        private float[] _positionArray;

        private IReadOnlyDictionary<int, float[]> _destination;
        private Stack<Vector2> _currentPath;
        /// <summary>
        /// Current waypoint. Null means idle.
        /// </summary>
        private Vector2? _nextPoint;

        public Vector2? NextPoint => _nextPoint;
        public Vector2 Center => _center;

        public IReadOnlyDictionary<int, float[]> Destination
        {
            set
            {
                // Reference comparison: assigning the same map again does not recompute the path.
                if (_destination == value)
                {
                    return;
                }

                if (value == null)
                {
                    _nextPoint = null;
                    _destination = null;
                    return;
                }

                if (_currentPath == null)
                {
                    _currentPath = new Stack<Vector2>();
                }

                // Snapping first makes the start edge and position match the current location.
                UpdateRoadPosition();
                // float.MaxValue means no route. The destination is then not stored, and GetPath
                // has already emptied the path stack.
                if (Math.Abs(NavGraph.Instance.GetPath(this, value, _currentPath) - float.MaxValue) < float.Epsilon)
                {
                    return;
                }

                _nextPoint = _currentPath.Pop();
                _destination = value;
            }
        }

        private void Awake()
        {
            _positionArray = new float[1];
            UpdateRoadPosition();
        }

        /// <summary>
        /// The offset point is placed on the graph, and the transform is moved so that the offset
        /// lands there.
        /// </summary>
        private void UpdateRoadPosition()
        {
            Vector2 position = transform.position;
            position += _center;

            NavGraph.Instance.AddAgent(ref position, out _edgeIndex, out float positionOnEdge);
            _positionArray[0] = positionOnEdge;
            transform.position = position - _center;
        }

        private void Update()
        {
            if (_currentPath == null || _nextPoint == null)
            {
                UpdateRoadPosition();
                return;
            }

            // Distance budget for this frame.
            float delta = Speed * Time.deltaTime * SpeedBonus;

            // Leftover distance after reaching a waypoint carries on to the next. Example: budget
            // 1.5 with a waypoint 1 away leaves 0.5 toward the following one.
            do
            {
                delta = MoveTowards(_nextPoint.Value, delta);

                // If the waypoint was not reached, continue jumps to the loop condition, which
                // then fails, so the waypoint is kept for the next frame.
                if (delta < float.Epsilon)
                {
                    continue;
                }

                _nextPoint = _currentPath.Count > 0 ? _currentPath.Pop() : (Vector2?)null;
            } while (delta > float.Epsilon && _nextPoint != null);
        }

        /// <summary>
        /// Returns the remaining budget, which is negative when the target is still out of reach.
        /// </summary>
        private float MoveTowards(Vector2 target, float delta)
        {
            Vector2 position = transform.position;
            position += _center;
            float distance = Vector2.Distance(position, target);

            transform.position = Vector2.MoveTowards(position, target, delta) - _center;
            return delta - distance;
        }

        public IEnumerator<KeyValuePair<int, float[]>> GetEnumerator()
        {
            yield return new KeyValuePair<int, float[]>(_edgeIndex, Positions);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count { get; }

        /// <summary>
        /// The agent occupies exactly one edge, so only that key is present.
        /// </summary>
        public bool ContainsKey(int key)
        {
            return _edgeIndex == key;
        }

        public bool TryGetValue(int key, out float[] value)
        {
            bool found = ContainsKey(key);
            value = found ? Positions : null;
            return found;
        }

        public float[] this[int key] => Positions;

        public IEnumerable<int> Keys
        {
            get
            {
                yield return _edgeIndex;
            }
        }

        public IEnumerable<float[]> Values
        {
            get
            {
                yield return Positions;
            }
        }

        private float[] Positions => _positionArray;
    }
}
