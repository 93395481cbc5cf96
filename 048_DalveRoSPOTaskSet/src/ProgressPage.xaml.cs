using System.Windows.Controls;

namespace DalveRo.SPO.TaskSet
{
    /// <summary>
    /// The view of the kit's ProgressPageModel: the messages of the running search and its cancel button.
    /// </summary>
    internal sealed partial class ProgressPage : UserControl
    {
        public ProgressPage()
        {
            InitializeComponent();
        }
    }
}
