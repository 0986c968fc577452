/*
 * Trigger asset that reports whether its task can start now on any level object with the
 * configured tags. CheckTaskAvailability first requires a GameObject with the base tag. It then
 * looks for an object whose current state offers the task, that has a free waypoint on the base
 * point's edges, and whose task costs the level can pay.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Triggers;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using Belmera.Utils.Tags;
using UnityEngine;

namespace Belmera.Game.TaskManagement
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Task available trigger")]
    public class TaskAvailableTrigger : BaseTrigger
    {
        [SerializeField] private TagCollection _targetLevelObjectTags;
        [SerializeField] private Task _task;

        [SerializeField] private string _baseTag;

        public override ITriggerHandler GetHandler()
        {
            return new TaskAvailableTriggerHandler(this);
        }

        public bool CheckTaskAvailability(ref List<LevelObject.LevelObject> collection)
        {
            // The caller's list is passed through by reference as the buffer for matching objects,
            // and this happens before the base lookup.
            Level.Level.Instance.GetLevelObjectsByTags(_targetLevelObjectTags, ref collection);

            GameObject baseObject = GameObject.FindGameObjectWithTag(_baseTag);
            if (baseObject == null)
            {
                return false;
            }
            
            NavGraphPoint basePoint = baseObject.GetComponent<NavGraphPoint>();

            foreach (LevelObject.LevelObject levelObject in collection)
            {
                if (!levelObject.CurrentState.Tasks.Contains(_task))
                {
                    continue;
                }
                
                WorkComponent workComponent = levelObject.GetComponent<WorkComponent>();

                // A null first tuple item means no free waypoint was found, so the object is
                // skipped.
                if (workComponent.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges, false).Item1 == null)
                {
                    continue;
                }

                if (_task.IsTaskAvailable(levelObject))
                {
                    return true;
                }
            }
            
            return false;
        }
    }
}
