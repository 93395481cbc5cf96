/*
 * Code-behind for a page bound to a CreatePageModel. The constructor sets the view model as
 * DataContext and hooks the visibility and unload events, so each time the page becomes visible it
 * calls BeginFocus on the name box, until unloading detaches both handlers.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Create
{

	internal partial class CreatePage : UserControl, IView<CreatePageModel>
	{
		public CreatePage(CreatePageModel vm)
		{
			this.InitializeComponent();
			this.DataContext = vm;
			this.Unloaded += this.CreatePage_Unloaded;
			this.IsVisibleChanged += this.CreatePage_IsVisibleChanged;
		}

		public CreatePageModel ViewModel
		{
			get { return this.DataContext as CreatePageModel; }
		}

		private void CreatePage_Unloaded(object sender, RoutedEventArgs e)
		{
			this.Unloaded -= this.CreatePage_Unloaded;
			this.IsVisibleChanged -= CreatePage_IsVisibleChanged;
		}

		private void CreatePage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.IsVisible) {
				this.txtName.BeginFocus();
			}
		}

	}
}
