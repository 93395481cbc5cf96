/*
 * Code-behind for the template selector control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace DalveRo.SP.Module.Creation.Template
{
    /// <summary>
    /// Interaction logic for TemplateSelectorView.xaml
    /// </summary>
    internal partial class TemplateSelectorView : UserControl
    {
        public TemplateSelectorView ()
        {
            InitializeComponent();
        }
    }
}
