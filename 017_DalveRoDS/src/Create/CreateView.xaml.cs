/*
 * WPF dialog for creation that binds CreateViewModel as its DataContext and applies the
 * XWindowStyle resource.
 */
using System.Windows;

using DalveRo.DS.Common;

using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Create
{
  internal partial class CreateView : XDialog, IView<CreateViewModel>
  {
    public CreateView(CreateViewModel vm)
    {
      InitializeComponent();
      DataContext = vm;

      Style = FindResource("XWindowStyle") as Style;

      SubscribeCore();
    }

    //
    // view
    //

    public CreateViewModel ViewModel
    {
      // Null when the DataContext is not a CreateViewModel.
      get { return DataContext as CreateViewModel; }
    }
  }
}
