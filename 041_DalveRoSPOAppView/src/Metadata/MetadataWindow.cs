using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.App.View.Metadata
{
	/// <summary>
	/// Interakční logika pro MetadataWindow.xaml
	/// </summary>
	internal partial class MetadataWindow : MDialog
	{
		/// <summary>
		/// Layout, including the uxContent host, comes from MetadataWindow.xaml markup.
		/// </summary>
		public MetadataWindow()
		{
			// Must run first; uxContent is null until the markup is loaded.
			InitializeComponent();
		}
	}
}
