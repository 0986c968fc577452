/*
 * Keeps a scene-wide graph of 2D vertices and edges and answers path queries over it. AddPoint
 * intersects a circular NavGraphPoint with every edge and records each hit on the point as a
 * fraction along that edge (0 at Vertex1, 1 at Vertex2). If the point is an obstacle, the same
 * fractions go into the edge's sorted obstacle list, and RemovePoint takes them out again; both
 * dispatch BlockersUpdated. AddAgent snaps a position onto the nearest edge. GetPath searches
 * edge-to-edge with per-edge work arrays that Init allocates, so every query shares and resets the
 * same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public class NavGraph : SceneSingleton<NavGraph>
    {
        /// <summary>
        /// World-space vertex positions. Edges refer to them by index.
        /// </summary>
        [SerializeField] private Vector2[] _vertices;
        /// <summary>
        /// The index of each edge is the key used in AffectedEdges dictionaries, agent dictionaries
        /// and RelatedEdges lists.
        /// </summary>
        [SerializeField] private Edge[] _edges;
        
        /// <summary>
        /// Cost charged for crossing an obstructed edge when GetPath runs with ignoreObstacles.
        /// Without that flag the cost is float.MaxValue. While a path is rebuilt, a cost at or
        /// above this value shows that a blocked edge lies behind.
        /// </summary>
        private const float BlockerDistance = 1000f;
        
        /// <summary>
        /// Dijkstra-style state indexed by edge: best known cost to reach the edge, whether it has
        /// been expanded, the edge it was reached from, and the vertex shared with that edge.
        /// </summary>
        private float[] _distances;
        private bool[] _edgeVisited;
        private int[] _edgeOrigin;
        private int[] _edgeOriginVertex;

        /// <summary>
        /// Sizes the search arrays to the edge count and creates every edge's obstacle list.
        /// Edge.HasObstacles and AddObstacle need that list, so they only work after this runs.
        /// </summary>
        protected override void Init()
        {
            _distances = new float[_edges.Length];
            _edgeVisited = new bool[_edges.Length];
            _edgeOrigin = new int[_edges.Length];
            _edgeOriginVertex = new int[_edges.Length];

            for (int i = 0; i < _edges.Length; i++)
            { 
                _edges[i].Init();
            }
        }

        /// <summary>
        /// Removes the <see cref="NavGraphPoint"/> from the graph
        /// </summary>
        public void RemovePoint(NavGraphPoint point)
        {
            // Only obstacle points put positions into edges' obstacle lists, so only they must
            // take them back out. AffectedEdges is cleared in every case so the next AddPoint
            // starts empty.
            if (point.Obstacle)
            {
                foreach (KeyValuePair<int, float[]> affectedEdge in point.AffectedEdges)
                {
                    _edges[affectedEdge.Key].RemoveObstacle(affectedEdge.Value);
                }

                EventManager.Instance?.DispatchEvent(new NavGraphEvent(NavGraphEventType.BlockersUpdated, this));
            }

            point.AffectedEdges.Clear();
        }

        /// <summary>
        /// Adds the <see cref='NavGraphPoint'/> to the graph
        /// </summary>
        public void AddPoint(NavGraphPoint point)
        {
            // The circle centre is the transform's x/y plus the unrotated, unscaled local offset.
            Vector2 center = point.transform.position;
            center += point.Center;
            
            float radius = point.Radius;

            // Each edge is tested on its own and can receive zero, one or two intersection
            // positions.
            for (int i = 0; i < _edges.Length; i++)
            {
                bool intersectionFound = false;
                Edge edge = _edges[i];
                
                Vector2 vertex1 = _vertices[edge.Vertex1];
                Vector2 vertex2 = _vertices[edge.Vertex2];
                Vector2 edgeCenter = center;

                // A vertical edge has no slope, so it is worked out with x and y swapped; positions
                // along the edge come out the same.
                if (vertex1.x == vertex2.x)
                {
                    vertex1 = new Vector2(vertex1.y, vertex1.x);
                    vertex2 = new Vector2(vertex2.y, vertex2.x);
                    edgeCenter = new Vector2(center.y, center.x);
                }

                // The edge is treated as the line y = a·x + b. Example: vertices (0,0) and (4,2)
                // give a = 0.5 and b = 0.
                float a = (vertex2.y - vertex1.y) / (vertex2.x - vertex1.x);
                float b = vertex1.y - a * vertex1.x;

                // Substituting y = a·x + b into (x−cx)² + (y−cy)² = r² gives A·x² + B·x + C = 0.
                // Example: edge (0,0)–(4,0), centre (2,0), r = 1 gives A = 1, B = −4, C = 3.
                float A = 1 + a * a;
                float B = 2 * a * b - 2 * edgeCenter.x - 2 * a * edgeCenter.y;
                float C = edgeCenter.x * edgeCenter.x + b * b + edgeCenter.y * edgeCenter.y - 2 * b * edgeCenter.y - radius * radius;

                // A negative discriminant means even the infinite line misses the circle. For the
                // example above, delta = 16 − 12 = 4.
                float delta = B * B - 4 * A * C;
                if (delta < 0)
                {
                    continue;
                }

                // The roots lie on the infinite line, so only those inside the segment's bounding
                // box count as hits on this edge.
                float min_x = Mathf.Min(vertex1.x, vertex2.x);
                float min_y = Mathf.Min(vertex1.y, vertex2.y);
                float max_x = Mathf.Max(vertex1.x, vertex2.x);
                float max_y = Mathf.Max(vertex1.y, vertex2.y);

                // A tangent touch yields one position, stored in slot 1. Slot 0 stays −1.
                if (Math.Abs(delta) < float.Epsilon)
                {
                    float x0 = -B / (2 * A);
                    float y0 = a * x0 + b;

                    if (x0 >= min_x && x0 <= max_x && y0 >= min_y && y0 <= max_y)
                    {
                        intersectionFound = true;
                        AddEdgeIntersectionsToPoint(point, i, 1, Vector2Utils.InverseLerp(vertex1, vertex2, new Vector2(x0, y0)));
                    }
                }
                else
                {
                    float sqrtDelta = Mathf.Sqrt(delta);
                    // Since A ≥ 1, x0 is the larger-x root. In the example, x0 = 3 and x1 = 1,
                    // giving fractions 0.75 and 0.25.
                    float x0 = (-B + sqrtDelta) / (2 * A);
                    float y0 = a * x0 + b;
                    float x1 = (-B - sqrtDelta) / (2 * A);
                    float y1 = a * x1 + b;

                    // The first hit goes into slot 1 and the second into slot 0. If only x1 is on
                    // the segment it takes slot 1, so a lone hit is always stored as [−1, p].
                    int intersectionIndex = 1;
                    
                    if (x0 >= min_x && x0 <= max_x && y0 >= min_y && y0 <= max_y)
                    {
                        intersectionFound = true;
                        AddEdgeIntersectionsToPoint(point, i, intersectionIndex, Vector2Utils.InverseLerp(vertex1, vertex2, new Vector2(x0, y0)));
                        intersectionIndex--;
                    }

                    if (x1 >= min_x && x1 <= max_x && y1 >= min_y && y1 <= max_y)
                    {
                        intersectionFound = true;
                        AddEdgeIntersectionsToPoint(point, i, intersectionIndex, Vector2Utils.InverseLerp(vertex1, vertex2, new Vector2(x1, y1)));
                        // With two hits the fractions are sorted ascending, because their order
                        // depends on vertex order. The example ends as [0.25, 0.75]. Edge methods
                        // rely on this ascending layout.
                        if (intersectionIndex == 0)
                        {
                            Array.Sort(point.AffectedEdges[i]);
                        }
                    }
                }

                // Non-obstacle points still record hits, which serve as path start or end
                // positions, but they do not block the edge.
                if (!intersectionFound || !point.Obstacle)
                {
                    continue;
                }
                    
                _edges[i].AddObstacle(point.AffectedEdges[i]);

                // Dispatched once for each edge the obstacle intersects.
                EventManager.Instance?.DispatchEvent(new NavGraphEvent(NavGraphEventType.BlockersUpdated, this));
            }
        }
        
        /// <summary>
        /// Moves position to the closest point on any edge and reports that edge and the fraction
        /// along it. On equal distances the strict comparison keeps the lower edge index.
        /// </summary>
        public void AddAgent(ref Vector2 position, out int edgeIndex, out float edgePosition)
        {
            Vector2 newPosition = Vector2.zero;
            
            float minDistance = float.MaxValue;

            edgeIndex = 0;
            edgePosition = 0;

            for (int i = 0; i < _edges.Length; i++)
            {
                Edge edge = _edges[i];
                
                Vector2 vertex1 = _vertices[edge.Vertex1];
                Vector2 vertex2 = _vertices[edge.Vertex2];

                Vector2 projection = Vector2Projection.ProjectOnLineSegment(position, vertex1, vertex2);
                float distance = Vector2.Distance(position, projection);

                if (!(distance < minDistance))
                {
                    continue;
                }

                edgeIndex = i;
                minDistance = distance;
                newPosition = projection;
            }

            // The fraction is worked out from the projected point, so it matches the snapped
            // position returned through the ref parameter.
            edgePosition = Vector2Utils.InverseLerp(_vertices[_edges[edgeIndex].Vertex1], _vertices[_edges[edgeIndex].Vertex2], newPosition);
            position = newPosition;
        }

        /// <summary>
        /// Adds position on edge to <see cref='NavGraphPoint'/>s <see cref="NavGraphPoint.AffectedEdges"/> set
        /// </summary>
        private void AddEdgeIntersectionsToPoint(NavGraphPoint point, int edgeIndex, int intersectionIndex, float position)
        {
            // The first hit on an edge creates the pair [−1, −1]. −1 marks an empty slot, and the
            // Edge methods skip it through their ≥ 0 checks.
            Dictionary<int, float[]> affectedEdges = point.AffectedEdges;

            if (!affectedEdges.ContainsKey(edgeIndex))
            {
                affectedEdges.Add(edgeIndex, new float[]{-1, -1});
            }

            affectedEdges[edgeIndex][intersectionIndex] = position;
        }
        
        /// <summary>
        /// Returns the walking length of the best route between two maps from edge index to
        /// positions on that edge, or float.MaxValue if there is none. If a stack is given, it
        /// fills it so that popping yields waypoints in walking order, ending at the destination
        /// point.
        /// </summary>
        public float GetPath(IReadOnlyDictionary<int, float[]> startEdges, IReadOnlyDictionary<int, float[]> endEdges, Stack<Vector2> pathStack = null, bool ignoreObstacles = false)
        {
            pathStack?.Clear();
            
            // Shortcut when start and end share an edge with an unobstructed pair of positions:
            // the cost is the gap times the edge length. Example: 0.2 and 0.7 on a length-10 edge
            // give 5. The stack then holds only the end point.
            foreach (int commonEdgeIndex in startEdges.Keys.Intersect(endEdges.Keys))
            {
                _edges[commonEdgeIndex].GetClosestIntersections(startEdges[commonEdgeIndex], endEdges[commonEdgeIndex], out float startPosition, out float endPosition);

                if (startPosition < 0 || endPosition < 0)
                {
                    continue;
                }
                
                pathStack?.Push(Vector2.Lerp(_vertices[_edges[commonEdgeIndex].Vertex1], _vertices[_edges[commonEdgeIndex].Vertex2], endPosition));
                return Math.Abs(startPosition - endPosition) * _edges[commonEdgeIndex].Length;
            }

            // finalIntersection is the world point where the route meets the end area. minDistance
            // is the best end cost so far, which also prunes expansion. currentEdgeIndex is the
            // end edge that achieved it.
            Vector2 finalIntersection = Vector2.zero;
            float minDistance = float.MaxValue;
            int currentEdgeIndex = -1;

            for (int i = 0; i < _edges.Length; i++)
            {
                _distances[i] = float.MaxValue;
                _edgeVisited[i] = false;
                _edgeOrigin[i] = -1;
                _edgeOriginVertex[i] = -1;
            }

            foreach (int startEdgeIndex in startEdges.Keys)
            {
                _distances[startEdgeIndex] = 0;
            }

            int index;
            while (true)
            {
                // Linear scan for the cheapest unexpanded edge not costlier than the best end
                // found. Unreached edges at float.MaxValue still qualify while no end is found.
                // The loop stops once none remain.
                index = -1;
                for (int i = 0; i < _edges.Length; i++)
                {
                    if (_edgeVisited[i] || _distances[i] > minDistance)
                    {
                        continue;
                    }

                    if (index == -1 || _distances[i] < _distances[index])
                    {
                        index = i;
                    }
                    
                }

                if (index < 0)
                {
                    break;
                }
                
                Edge edge = _edges[index];

                foreach (int relatedEdgeIndex in edge.RelatedEdges)
                {
                    bool isEnd = endEdges.ContainsKey(relatedEdgeIndex);

                    // Visited end edges are still relaxed, so a cheaper entry into the end area
                    // found later can replace the earlier one.
                    if (_edgeVisited[relatedEdgeIndex] && !isEnd)
                    {
                        continue;
                    }

                    Edge relatedEdge = _edges[relatedEdgeIndex];
                    
                    int commonVertex = edge.GetCommonVertex(relatedEdge);
                    if (commonVertex < 0)
                    {
                        continue;
                    }

                    float closestIntersection = -1;
                    float distance;

                    // From a start edge, the cost is the distance from the start position nearest
                    // the shared vertex to that vertex. If an obstacle lies in between, the
                    // intersection is −1 and the cost becomes float.MaxValue.
                    if (_distances[index] < float.Epsilon)
                    {
                        closestIntersection = edge.GetClosestIntersectionFromEdge(startEdges[index], relatedEdge, ignoreObstacles);
                        distance = edge.GetIntersectionDistanceToEdge(closestIntersection, relatedEdge);
                    }
                    else
                    {
                        // An intermediate edge adds its full length. Example: length 3 after cost
                        // 5 gives 8. An edge with any obstacle costs float.MaxValue instead, or
                        // 1005 with ignoreObstacles.
                        distance = (edge.HasObstacles ? (ignoreObstacles ? BlockerDistance : float.MaxValue) : edge.Length) + _distances[index];
                    }

                    if (isEnd)
                    {
                        // Entering an end edge adds the leg from the shared vertex to the nearest
                        // end position, again float.MaxValue if an obstacle is in the way.
                        closestIntersection = relatedEdge.GetClosestIntersectionFromEdge(endEdges[relatedEdgeIndex], edge, ignoreObstacles);
                        distance += relatedEdge.GetIntersectionDistanceToEdge(closestIntersection, edge);
                    }
                    
                    // A higher cost never replaces a lower one, with one exception: an end edge
                    // that is also a start edge sits at 0 and is overwritten, so a route that
                    // leaves it and comes back can be recorded.
                    if (distance > _distances[relatedEdgeIndex])
                    {
                        if (!(_distances[relatedEdgeIndex] < float.Epsilon) || !isEnd)
                        {
                            continue;
                        }
                    }

                    // Predecessor edge and shared vertex are what the backtracking loop below
                    // follows.
                    _distances[relatedEdgeIndex] = distance;
                    _edgeOrigin[relatedEdgeIndex] = index;
                    _edgeOriginVertex[relatedEdgeIndex] = commonVertex;

                    if (!isEnd)
                    {
                        continue;
                    }

                    if (!(distance < minDistance))
                    {
                        continue;
                    }

                    minDistance = distance;
                    currentEdgeIndex = relatedEdgeIndex;

                    // The end point is only updated when an end position was actually found (≥ 0).
                    if (closestIntersection >= 0)
                    {
                        finalIntersection = Vector2.Lerp(_vertices[relatedEdge.Vertex1], _vertices[relatedEdge.Vertex2], closestIntersection);                        
                    }
                }

                _edgeVisited[index] = true;
            }

            if (currentEdgeIndex < 0)
            {
                return float.MaxValue;
            }

            // Without ignoreObstacles, a best end cost of float.MaxValue means it was only
            // reachable through a blocked leg.
            if (!ignoreObstacles && !(_distances[currentEdgeIndex] < float.MaxValue))
            {
                return float.MaxValue;
            }

            if (pathStack == null)
            {
                return _distances[currentEdgeIndex];
            }
            
            index = currentEdgeIndex;
            
            // The stack is built back to front: the end point first, then shared vertices from the
            // end toward the start.
            pathStack.Push(finalIntersection);

            // With ignoreObstacles, a total at or above BlockerDistance means a blocked edge was
            // crossed. Walking back, the marker (MaxValue, MaxValue) is pushed once, at the first
            // edge whose cost drops below BlockerDistance. Readers popping the stack therefore
            // meet it where the blocked stretch begins.
            bool blockerEncountered = _distances[index] < BlockerDistance;
            while (true)
            {
                if (ignoreObstacles && !blockerEncountered && _distances[index] < BlockerDistance)
                {
                    blockerEncountered = true;
                    pathStack.Push(new Vector2(float.MaxValue, float.MaxValue));
                }
                
                pathStack.Push(_vertices[_edgeOriginVertex[index]]);
                
                // Stops after the vertex shared with a start edge. The start position itself is
                // never pushed.
                if (startEdges.ContainsKey(_edgeOrigin[index]))
                {
                    break;
                }

                index = _edgeOrigin[index];
            }
            
            return _distances[currentEdgeIndex];
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = NavGraphSettings.Instance.NormalGizmoColor;
            
            foreach (Edge edge in _edges)
            {
                Gizmos.DrawLine(_vertices[edge.Vertex1], _vertices[edge.Vertex2]);
            }
        }

        /// <summary>
        /// Serialized edge made of two vertex indices, a stored length, and neighbour edge indices.
        /// At run time it also holds obstacle positions.
        /// </summary>
        [Serializable]
        private class Edge
        {
            [SerializeField] private int _vertex1;
            [SerializeField] private int _vertex2;
            [SerializeField] private float _length;
            [SerializeField] private int[] _relatedEdges;

            /// <summary>
            /// Obstacle fractions along the edge, kept ascending by sorting after every change.
            /// Duplicates from overlapping points are allowed.
            /// </summary>
            private List<float> _obstacles;

            public int Vertex1 => _vertex1;
            public int Vertex2 => _vertex2;
            public float Length => _length;
            public IEnumerable<int> RelatedEdges => _relatedEdges;
            public bool HasObstacles => _obstacles.Count > 0;

            /// <summary>
            /// Should be called when the game starts
            /// </summary>
            public void Init()
            {
                _obstacles = new List<float>();
            }

            /// <summary>
            /// Adds obstacles (<see cref="positions"/>) to this <see cref='NavGraph.Edge'/>
            /// </summary>
            public void AddObstacle(float[] positions)
            {
                if (positions[0] >= 0)
                {
                    _obstacles.Add(positions[0]);
                }

                if (positions[1] >= 0)
                {
                    _obstacles.Add(positions[1]);
                }
                
                _obstacles.Sort();
            }

            /// <summary>
            /// Removes obstacles (<see cref="positions"/>) to this <see cref='NavGraph.Edge'/>
            /// </summary>
            public void RemoveObstacle(float[] positions)
            {
                if (positions[0] >= 0)
                {
                    // List.Remove matches by exact float equality and removes one occurrence, so
                    // the arrays recorded at AddPoint must be passed back unchanged.
                    _obstacles.Remove(positions[0]);
                }

                if (positions[1] >= 0)
                {
                    _obstacles.Remove(positions[1]);
                }
                
                _obstacles.Sort();
            }

            /// <summary>
            /// Searches for a common vertex between this edge and the other edge
            /// </summary>
            public int GetCommonVertex(Edge other)
            {
                // Vertex1 is checked first, so edges sharing both vertices report Vertex1.
                if (_vertex1 == other.Vertex1 || _vertex1 == other.Vertex2)
                {
                    return _vertex1;
                }

                if (_vertex2 == other.Vertex1 || _vertex2 == other.Vertex2)
                {
                    return _vertex2;
                }

                return -1;
            }

            public float GetClosestIntersectionFromEdge(IEnumerable<float> sortedPositions, Edge other, bool ignoreObstacles)
            {
                // Picks the position nearest the vertex shared with other: the smallest
                // non-negative one if that vertex is Vertex1 (fraction 0), otherwise the last and
                // largest. This relies on the ascending layout with −1 first.
                bool comparingVertex1 = GetCommonVertex(other) == _vertex1;

                int obstacleIndex = comparingVertex1 ? 0 : _obstacles.Count - 1; 
                float intersection = comparingVertex1 ? sortedPositions.First(p => p >= 0) : sortedPositions.Last();

                if (_obstacles.Count == 0 || ignoreObstacles)
                {
                    return intersection;
                }

                // Since obstacles are sorted, only the one nearest the shared vertex can lie
                // between it and the position. Example: obstacles [0.3], positions [0.5, 0.8]: via
                // Vertex2 the result is 0.8, via Vertex1 it is −1.
                if ((comparingVertex1 && intersection <= _obstacles[obstacleIndex]) || (!comparingVertex1 && intersection >= _obstacles[obstacleIndex]))
                {
                    return intersection;
                }

                return -1;
            }

            /// <summary>
            /// Searches for pair of positions on this <see cref='NavGraph.Edge'/> from <see cref="position1"/> and <see cref="position2"/> that are closest and aren't divided by obstacles
            /// </summary>
            public void GetClosestIntersections(float[] positions1, float[] positions2, out float position1, out float position2)
            {
                // Brute force over every pair, keeping the smallest gap with no obstacle strictly
                // between. An obstacle exactly at a position does not block. Both outputs stay −1
                // when no pair qualifies.
                float minDistance = float.MaxValue;

                position1 = -1;
                position2 = -1;

                foreach (float tempPosition1 in positions1)
                {
                    foreach (float tempPosition2 in positions2)
                    {
                        float distance = Mathf.Abs(tempPosition1 - tempPosition2);

                        // -1 marks an unused slot, so a pair with one is no position pair.
                        if (!(distance < minDistance) || tempPosition1 < 0 || tempPosition2 < 0)
                        {
                            continue;
                        }

                        if (_obstacles.Any(o => (o > tempPosition1 && o < tempPosition2) || (o < tempPosition1 && o > tempPosition2)))
                        {
                            continue;
                        }

                        minDistance = distance;
                        position1 = tempPosition1;
                        position2 = tempPosition2;
                    }
                }
            }

            /// <summary>
            /// Gets the exact distance to given position on this edge
            /// </summary>
            public float GetIntersectionDistanceToEdge(float intersectionPosition, Edge other)
            {
                // A −1 position means blocked or absent, and becomes a cost that blocks the route
                // in GetPath.
                if (intersectionPosition < 0)
                {
                    return float.MaxValue;
                }
                
                bool comparingVertex1 = GetCommonVertex(other) == _vertex1;
                // Converts a fraction into distance from the shared vertex. Example: length 10,
                // position 0.3, shared Vertex2 gives 7.
                return (comparingVertex1 ? intersectionPosition : (1 - intersectionPosition)) * _length;
            }
        }
    }
}
