/*
 * Code-behind of the view that MDialog's data template creates whenever the dialog shows an
 * OutputPageModel.
 */
using System.Windows.Controls;

namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// View of OutputPageModel.
    /// </summary>
    public partial class OutputPage : UserControl
    {
        public OutputPage()
        {
            InitializeComponent();
        }
    }
}
