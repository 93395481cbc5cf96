/*
 * Subclass that adds no members of its own. Its constructor is protected, so only derived classes
 * can create it. That constructor forwards every argument to InlineViewManagerBase unchanged.
 */
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display.Base
{
  internal class OperationInlineViewManager : InlineViewManagerBase
  {
    protected OperationInlineViewManager(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
                                         IWorkInProgressViewModel progressViewModel, IErrorInfoViewModel errorInfoViewModel)
      : base(xspProvider, prismProvider, progressViewModel, errorInfoViewModel)
    {}
  }
}
