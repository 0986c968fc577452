/*
 * Takes a snapshot of a queued task for an initiator and a target. It splits the task's current
 * costs into worker costs and other resource costs and starts with an empty worker list.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;

namespace Belmera.Game.TaskManagement
{
    public class TaskInQueue
    {
        public TaskInQueue(Task task, LevelObject.LevelObject initiator, LevelObject.LevelObject target)
        {
            Task = task;
            Initiator = initiator;
            Target = target;

            WorkerCosts = new List<TaskCost>();
            ResourceCosts = new List<TaskCost>();
            Workers = new List<WorkerComponent>();
            
            // Costs are computed against the initiator and copied out at once, because
            // GetCurrentCosts returns a list that it refills on the next call.
            IEnumerable<TaskCost> currentModifiedCost = task.GetCurrentCosts(initiator);
            
            foreach (TaskCost taskCost in currentModifiedCost)
            {
                if (taskCost.Resource is WorkerResource)
                {
                    // Worker costs are expanded to one entry per unit: a worker cost of 3 adds the
                    // same entry three times.
                    for (int i = 0; i < taskCost.ResourceCount; i++)
                    {
                        WorkerCosts.Add(taskCost);
                    }
                }
                else
                {
                    ResourceCosts.Add(taskCost);
                }
            }
        }
        
        public LevelObject.LevelObject Initiator { get; }
        public LevelObject.LevelObject Target { get; }
        
        public Task Task { get; }

        public List<WorkerComponent> Workers { get; }

        public List<TaskCost> WorkerCosts { get; }
        public List<TaskCost> ResourceCosts { get; }
    }
}
