/*
 * Code-behind for the docbase user control; its constructor only builds the content declared in
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// Interaction logic for DocbaseView.xaml
    /// </summary>
    public sealed partial class DocbaseView : UserControl
    {
        public DocbaseView()
        {
            InitializeComponent();
        }
    }
}
