/*
 * Dialog code-behind whose constructor only loads its XAML-declared content.
 */
using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.App.View.Search
{

    partial class SearchWindow : MDialog
    {
        public SearchWindow()
        {
            // Builds the XAML-declared controls before anything uses them.
            InitializeComponent();
        }
    }
}
