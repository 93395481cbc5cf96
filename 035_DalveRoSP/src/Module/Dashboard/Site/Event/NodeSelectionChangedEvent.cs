/*
 * Reports that a node in a list became selected, carrying the list id and the selected node view
 * model.
 */
using DalveRo.Library.X;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site.Event
{
    internal sealed class NodeSelectionChangedEvent
    {
        #region Constructors
        public NodeSelectionChangedEvent(IXId listId, IXNodeViewModel selectedNode)
        {
            ListId = listId;
            SelectedNode = selectedNode;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Unlike SelectedNode, ListId has a public setter, so any holder of the event can replace
        /// it after construction.
        /// </summary>
        public IXId ListId { get; set; }
        public IXNodeViewModel SelectedNode { get; private set; }
        #endregion Properties
    } //End of class NodeSelectionChangedEvent
} //End of namespace
