/*
 * WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace DalveRo.SPO.WorkSet.Browser
{
    internal sealed partial class StartView : UserControl
    {
        public StartView()
        {
            // Builds the control's content from the paired XAML markup.
            InitializeComponent();
        }
    }
}
