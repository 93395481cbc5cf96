using System.Web;
using System.Windows.Controls;

namespace DalveRo.SPO.App.View.Upload
{
	/// <summary>
	/// Interaction logic for UploadPage.xaml
	/// </summary>
	internal partial class UploadPage : UserControl
	{
		/// <summary>
		/// Builds the page from its XAML. Labels, the folder content and buttons carry no text or
		/// bindings here, so they stay empty until filled from outside.
		/// </summary>
		public UploadPage()
		{
			InitializeComponent();
		}
	}
}
