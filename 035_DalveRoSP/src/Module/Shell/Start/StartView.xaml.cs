/*
 * Code-behind for the start view; the constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace DalveRo.SP.Module.Shell.Start
{
    /// <summary>
    /// Interaction logic for StartView.xaml
    /// </summary>
    internal partial class StartView : UserControl
    {
        public StartView()
        {
            InitializeComponent();
        }
    }
}
