/*
 * Carries the outcome of a child-collection sync together with an integer action key; both are set
 * once in the constructor and exposed through read-only properties.
 */
using System;
using DalveRo.Wpf.Library.Model;

namespace DalveRo.SP.Event
{
    internal sealed class ContainerChildrenUpdatedEvent
    {
        #region Constructors
        public ContainerChildrenUpdatedEvent(Int32 actionKey
                                            , IXNodeViewModelCollectionSyncResult syncResult)
        {
            ActionKey = actionKey;
            SyncResult = syncResult;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Passed through unchanged; zero or negative keys are not checked.
        /// </summary>
        public Int32 ActionKey { get; private set; }
        public IXNodeViewModelCollectionSyncResult SyncResult { get; private set; }
        #endregion Properties
    } //End of class ContainerChildrenUpdatedEvent
} //End of namespace DalveRo.SP.Event
