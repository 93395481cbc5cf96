/*
 * Collects identity, folder, list and web details from visited SharePoint nodes into one
 * SpNodeData. Every Visit keeps the Id of the first node visited, then fills its own slot only
 * while that slot is still unset, so the first node of each kind to supply a value wins.
 */
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Visitor.Core
{
    internal sealed class SpNodeDataCollector : SpNodeVisitorBase
    {
        ///////////////////////////////
        #region Constructor

        public SpNodeDataCollector()
        {
            NodeData = new SpNodeData();
        }

        #endregion

        ///////////////////////////////
        #region Properties

        public SpNodeData NodeData { get; private set; }

        #endregion

        #region Overrides of SpNodeVisitorBase

        public override void Visit(SpFile spFile)
        {
            _EnsureId(spFile);
        }

        public override void Visit(SpFolder spFolder)
        {
            _EnsureId(spFolder);
            // The test is on FolderPath, so a folder with an empty path leaves the slot open, and
            // the next folder then sets both the path and the id path.
            if (string.IsNullOrEmpty(NodeData.FolderPath))
            {
                NodeData.FolderPath   = spFolder.FolderPath;
                NodeData.FolderIdPath = spFolder.CreateIdPath();
            }
        }

        public override void Visit(SpLibrary spLibrary)
        {
            _EnsureId(spLibrary);
            // Libraries and lists share the ListId and ListGuid slots, and whichever of them is
            // visited first fills both.
            if (NodeData.ListId == null)
            {
                NodeData.ListId = spLibrary.Id;
                NodeData.ListGuid = spLibrary.Guid;
            }
        }

        public override void Visit(SpList spList)
        {
            _EnsureId(spList);
            if (NodeData.ListId == null)
            {
                NodeData.ListId = spList.Id;
                NodeData.ListGuid = spList.Guid;
            }
        }

        public override void Visit(SpWeb spWeb)
        {
            _EnsureId(spWeb);
            // WebGuid is set together with RelativeWebUrl, and the check looks only at whether the
            // URL is empty.
            if (string.IsNullOrEmpty(NodeData.RelativeWebUrl))
            {
                NodeData.WebGuid = spWeb.Guid;
                NodeData.RelativeWebUrl = spWeb.RelativeWebUrl;
            }
        } 
        #endregion

        ///////////////////////////////
        #region Private methods

        private void _EnsureId(Library.X.XNodeBase node)
        {
            if (NodeData.Id == null)
            {
                NodeData.Id = node.Id;
            }
        }

        #endregion  
    }
}
