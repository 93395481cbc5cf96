/*
 * Backs a XAML-defined view; its constructor only loads the markup's elements through the
 * generated InitializeComponent.
 */
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.App.View.Create
{
    internal partial class CreateFileWindow : MDialog
    {
        public CreateFileWindow()
        {
            InitializeComponent();
        }
    }
}
