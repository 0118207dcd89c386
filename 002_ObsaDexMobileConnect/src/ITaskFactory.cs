/*
 * Starts an action as new work through an interface.
 */
using System;

namespace ObsaDex.MobileConnect
{
    public interface ITaskFactory
    {
        void StartNew(Action action);
    }
}
