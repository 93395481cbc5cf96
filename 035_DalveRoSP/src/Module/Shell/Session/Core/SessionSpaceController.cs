/*
 * Session-space shell feature controller that adds nothing to its base class and passes no command
 * provider to the base constructor.
 */
using DalveRo.SP.Common.Service;
using DalveRo.SP.Module.Shell.Base;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.Shell.Session.Core
{
  sealed class SessionSpaceController : ShellFeatureControllerBase, ISessionSpaceController
  {
    public SessionSpaceController(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IViewModelProvider viewModelProvider)
      : base(xspProvider, prismProvider, viewModelProvider, null)
    { }
  }
}
