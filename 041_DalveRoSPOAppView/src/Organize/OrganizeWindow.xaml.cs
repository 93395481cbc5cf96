/*
 * Window code-behind whose only work is loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.View.Metadata;

namespace DalveRo.SPO.App.View.Organize
{
    /// <summary>
    /// Interaction logic for OrganizeWindow.xaml
    /// </summary>
    internal partial class OrganizeWindow
    {
        public OrganizeWindow()
        {
            // Named XAML elements exist only after this call returns.
            InitializeComponent();
        }
    }
}
