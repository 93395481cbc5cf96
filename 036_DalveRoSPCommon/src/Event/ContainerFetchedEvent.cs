/*
 * Pairs a fetch-container response with the id path of the parent it was fetched under; both are
 * stored as given and fixed after construction.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Common.Event
{
    public sealed class ContainerFetchedEvent
    {
        #region Constructor

        public ContainerFetchedEvent(IFetchContainerResponse response, IXIdPath parentIdPath)
        {
            ParentIdPath = parentIdPath;
            Response = response;
        }

        #endregion

        #region Public Properties

        public IXIdPath ParentIdPath { get; private set; }

        public IFetchContainerResponse Response { get; private set; }

        #endregion
    }
}
