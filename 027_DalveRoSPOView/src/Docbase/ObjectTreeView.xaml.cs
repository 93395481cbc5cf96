using System.Windows.Controls;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// Interaction logic for ObjectTreeView.xaml
    /// </summary>
    internal sealed partial class ObjectTreeView : UserControl
    {
        /// <summary>
        /// Named parts like uxTreeView and uxAppBar stay null until InitializeComponent runs.
        /// </summary>
        public ObjectTreeView() { InitializeComponent(); }
    }
}
