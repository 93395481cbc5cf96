using System.Web;
using System.Windows.Controls;
using DalveRo.Kit.Util;
using DalveRo.SPO.App.Appl;
using DalveRo.SPO.App.Appl.Interface;
using SharePointXAuthorBridge.Common.Events;
using DalveRo.SPO.App.Util;
using DalveRo.SPO.Util;
using DalveRo.SPO.View.Util;
using DalveRo.SPO.View.View;
using DalveRo.Util;
using DalveRo.Kit.Wpf.Events;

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
