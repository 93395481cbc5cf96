/*
 * Code-behind for the delete options page, bound to the DeletePageModel passed to the constructor
 * as DataContext. Whenever the page turns visible it calls BeginFocus on the delete button, and on
 * Unloaded it detaches both of its handlers.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.DS.Delete
{
	internal partial class DeletePage : UserControl, IView<DeletePageModel>
	{
		public DeletePage(DeletePageModel vm)
		{
			this.InitializeComponent();
			this.DataContext = vm;
			this.Unloaded += this.ClipboardPage_Unloaded;
			this.IsVisibleChanged += this.ClipboardPage_IsVisibleChanged;
		}

		public DeletePageModel ViewModel
		{
			get { return this.DataContext as DeletePageModel; }
		}

		private void ClipboardPage_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Unloaded -= this.ClipboardPage_Unloaded;
			this.IsVisibleChanged -= ClipboardPage_IsVisibleChanged;
		}

		private void ClipboardPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// IsVisibleChanged also fires when the page is hidden, so focus moves only when the
			// page is shown.
			if (this.IsVisible) {
				this.btnDelete.BeginFocus();
			}
		}

	}
}
