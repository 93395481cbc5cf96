using System.Windows.Controls;

namespace DalveRo.SPO.TaskSet
{
    /// <summary>
    /// The view of ActorPageModel: its status, its progress or results page, and the filter, summary and sort actions.
    /// </summary>
    internal sealed partial class ActorPage : UserControl
    {
        public ActorPage()
        {
            InitializeComponent();
        }
    }
}
