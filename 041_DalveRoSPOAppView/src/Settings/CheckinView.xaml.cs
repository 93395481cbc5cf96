using System.Windows.Controls;
using DalveRo.Kit.Wpf;

namespace DalveRo.SPO.App.View.Settings
{
	/// <summary>
	/// Interaction logic for CheckinView.xaml
	/// </summary>
	internal partial class CheckinView : UserControl
	{
		/// <summary>
		/// Builds the check-in settings panel. The version list and silent check-in box start empty
		/// and unbound, so they must be filled from outside.
		/// </summary>
		public CheckinView()
		{
			InitializeComponent();
		}
	}
}
