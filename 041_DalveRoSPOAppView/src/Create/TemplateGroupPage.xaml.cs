namespace DalveRo.SPO.App.View.Create
{
    /// <summary>
    /// The view of TemplateGroupPageModel.
    /// </summary>
    internal partial class TemplateGroupPage : System.Windows.Controls.UserControl
    {
        public TemplateGroupPage()
        {
            InitializeComponent();
        }
    }
}
