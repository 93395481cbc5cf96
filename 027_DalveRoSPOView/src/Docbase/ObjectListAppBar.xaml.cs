using System.Windows;
using System.Windows.Controls;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// Interaction logic for ObjectListAppBar.xaml
    /// </summary>
    internal partial class ObjectListAppBar : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The toolbar buttons and menus have no handlers here; their behaviour must be attached
        /// from outside.
        /// </summary>
        public ObjectListAppBar()
        {
            InitializeComponent();
        }
    }
}
