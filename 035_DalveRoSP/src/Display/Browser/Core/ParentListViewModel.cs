using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Display.Browser.Core
{
  /// <summary>
  /// The browser's tree of containers, rooted at the site the controller builds. Selecting a
  /// container announces it, with this list as the source, so the child list shows its items.
  /// </summary>
  internal sealed class ParentListViewModel : ViewModelBase, IParentListViewModel
  {
    public ParentListViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IBrowserController controller)
      : base(xspProvider, prismProvider)
    {
      fController = controller;
      SelectionChangedCommand = new DelegateCommand<object>(item => SelectedContainer = item as IXContainerViewModel);
    }

    /// <summary>Built on first use, so the site is only browsed once the view shows the tree.</summary>
    public IEnumerable<IXNodeViewModel> RootCollection
    {
      get { return fRoots ?? (fRoots = new IXNodeViewModel[] { fController.CreateRootViewModel() }); }
    }

    public IXContainerViewModel SelectedContainer
    {
      get { return fSelectedContainer; }
      set
      {
        if (SetValue(ref fSelectedContainer, value, () => SelectedContainer) && value != null)
          _PubSub.Publish(new ContainerSelectedEvent(this, value));
      }
    }

    public ICommand SelectionChangedCommand { get; private set; }

    private readonly IBrowserController fController;
    private IEnumerable<IXNodeViewModel> fRoots;
    private IXContainerViewModel fSelectedContainer;
  }
}
