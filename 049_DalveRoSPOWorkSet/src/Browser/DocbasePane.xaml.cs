using System.Windows.Controls;

namespace DalveRo.SPO.WorkSet.Browser
{
    /// <summary>
    /// The pane view of DocbasePaneModel: its Content, the start view or the docbase view, shown
    /// through DocbasePaneTemplateSelector.
    /// </summary>
    internal sealed partial class DocbasePane : UserControl
    {
        public DocbasePane()
        {
            InitializeComponent();
        }
    }
}
