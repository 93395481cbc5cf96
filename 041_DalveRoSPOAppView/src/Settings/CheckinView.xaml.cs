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
		/// Builds the check-in settings panel; the version list and silent check-in box bind to
		/// CheckinViewModel.
		/// </summary>
		public CheckinView()
		{
			InitializeComponent();
		}
	}
}
