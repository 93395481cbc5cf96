using System.Windows;
using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.App.View.Upload
{
	/// <summary>
	/// Interaction logic for UploadWindow.xaml
	/// </summary>
	internal sealed partial class UploadWindow : MDialog
	{
		/// <summary>
		/// Only hosts uxContent; the page it shows is set from outside.
		/// </summary>
		public UploadWindow()
		{
			InitializeComponent();
		}
	}
}
