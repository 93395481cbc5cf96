/*
 * Code-behind of the view that MDialog's data template creates whenever the dialog shows a
 * PromptPageModel.
 */
using System.Windows.Controls;

namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// View of PromptPageModel.
    /// </summary>
    public partial class PromptPage : UserControl
    {
        public PromptPage()
        {
            InitializeComponent();
        }
    }
}
