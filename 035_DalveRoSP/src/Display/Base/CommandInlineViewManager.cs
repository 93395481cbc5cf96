/*
 * Abstract subclass that adds no members of its own. Its protected constructor passes the service
 * providers and the progress and error view models straight to InlineViewManagerBase, which wires
 * commands and event subscriptions.
 */
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display.Base
{
  internal abstract class CommandInlineViewManager : InlineViewManagerBase
  {
    protected CommandInlineViewManager(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
                                       IWorkInProgressViewModel progressViewModel,
                                       IErrorInfoViewModel errorInfoViewModel)
      : base(xspProvider, prismProvider, progressViewModel, errorInfoViewModel)
    {}
  }
}
