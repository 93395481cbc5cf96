using System.Windows.Controls;

namespace DalveRo.SPO.TaskSet
{
    /// <summary>
    /// The view of ResultsPageModel: the results grid of 027.
    /// </summary>
    internal sealed partial class ResultsPage : UserControl
    {
        public ResultsPage()
        {
            InitializeComponent();
        }
    }
}
