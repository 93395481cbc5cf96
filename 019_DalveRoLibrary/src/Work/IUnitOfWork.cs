/*
 * Starts, finishes or cancels a unit of work and reports whether one is running; starting one
 * returns a work package.
 */
using System;

namespace DalveRo.Library.Work
{
    public interface IUnitOfWork
    {
        bool InProgress { get; }
        /// <summary>
        /// All three callbacks are optional and default to null.
        /// </summary>
        IWorkPackage Start(Action startAction = null, Action completeAction = null, 
            Action cancelAction = null);
        void Finish();
        void Cancel();
    }
}
