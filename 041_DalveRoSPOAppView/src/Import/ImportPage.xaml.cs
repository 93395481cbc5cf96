/*
 * Defines the import page as a WPF user control whose only code loads its XAML-declared layout.
 */
namespace DalveRo.SPO.App.View.Import
{
    using System.Windows.Controls;

    using DalveRo.SPO.App;
    using DalveRo.SPO.Domain;

    /// <summary>
    /// Interaction logic for ImportPage.xaml
    /// </summary>
    internal partial class ImportPage : UserControl
    {
        public ImportPage()
        {
            // Builds the XAML-defined elements; without this call the control shows nothing.
            this.InitializeComponent();
        }
    }
}
