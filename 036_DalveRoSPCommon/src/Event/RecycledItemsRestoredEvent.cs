/*
 * Lists the containers processed by a restore of recycled items.
 */
using System.Collections.Generic;

using DalveRo.Library.X;

namespace DalveRo.SP.Common.Event
{
    public sealed class RecycledItemsRestoredEvent
    {
        #region Constructor

        public RecycledItemsRestoredEvent(IEnumerable<IXNode> containers)
        {
            // A null argument becomes an empty array, so subscribers can enumerate without a null
            // check.
            ProcessedContainers = containers ?? new IXNode[0];
        }

        #endregion

        #region Public Properties

        public IEnumerable<IXNode> ProcessedContainers { get; private set; }

        #endregion
    }
}
