/*
 * Rename request for the node at a server URL; handlers fill in IsContainer and Error.
 */
namespace DalveRo.SP.Common.Event
{
    public sealed class NodeRenameRequestedEvent
    {
        #region Constructor

        public NodeRenameRequestedEvent(string nodeServerUrl)
        {
            NodeServerUrl = nodeServerUrl;
        }

        #endregion

        #region Public Properties

        public string NodeServerUrl { get; private set; }

        public bool IsContainer { get; set; }

        public string Error { get; set; }

        public bool HasError
        {
            // A null or empty Error counts as success.
            get { return !string.IsNullOrEmpty(Error); }
        }

        #endregion
    }
}
