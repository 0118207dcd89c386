using System;
using System.Threading.Tasks;

namespace ObsaDex.MobileConnect
{
    /// <summary>
    /// Starts the action as a long-running task, on a thread of its own.
    /// </summary>
    public class TaskFactory : ITaskFactory
    {
        public void StartNew(Action action)
        {
            Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
        }
    }
}
