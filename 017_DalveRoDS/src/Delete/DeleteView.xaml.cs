/*
 * Dialog window for the delete flow. It binds a DeleteViewModel as DataContext, applies the
 * XWindowStyle resource and calls SubscribeCore from its XDialog base.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Delete
{
	internal partial class DeleteView : XDialog, IView<DeleteViewModel>
	{
		public DeleteView(DeleteViewModel vm)
		{
			this.InitializeComponent();
			this.DataContext = vm;
			this.Style = FindResource("XWindowStyle") as Style;
			this.SubscribeCore();
		}

		public DeleteViewModel ViewModel
		{
			get
			{
				return this.DataContext as DeleteViewModel;
			}
		}

	}
}
