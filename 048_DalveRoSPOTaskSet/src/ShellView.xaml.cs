using System.Windows.Controls;

namespace DalveRo.SPO.TaskSet
{
    /// <summary>
    /// The view of ShellViewModel: the page of the active actor, the menu that picks one, and refresh.
    /// </summary>
    internal sealed partial class ShellView : UserControl
    {
        public ShellView()
        {
            InitializeComponent();
        }
    }
}
