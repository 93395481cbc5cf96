/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;
using DalveRo.SPO.Common;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;

namespace DalveRo.SPO.App.View.Select
{
	internal partial class SelectPage : UserControl
	{
		public SelectPage()
		{
			// Builds the controls declared in the paired XAML; without it the page renders empty.
			InitializeComponent();
		}
	}
}
