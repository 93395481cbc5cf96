/*
 * Reports a multi-node selection as a sequence of ids tagged with an integer action key.
 */
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class NodeCollectionSelectedEvent
    {
        #region Constructors
        public NodeCollectionSelectedEvent(int actionKey
                                        , IEnumerable<IXId> xIds)
        {
            ActionKey = actionKey;
            // The sequence is kept by reference, so a lazy or later-changed source is what readers
            // enumerate.
            SelectedIds = xIds;
        }
        #endregion Constructors

        #region Properties
        public int ActionKey { get; private set; }
        public IEnumerable<IXId> SelectedIds { get; private set; }
        #endregion Properties

    } //End of class NodeCollectionSelectedEvent
} //End of namespace DalveRo.SP.Module.Dashboard.Site.Event
