/*
 * A view model that adds nothing of its own and only passes both service providers to the
 * ViewModelBase constructor.
 */
namespace DalveRo.SP.Module.Shell.Anchor
{
    #region Using Directives

    using DalveRo.SP.Common.Base;
    using DalveRo.SP.Common.Service;
    using DalveRo.Wpf.Library.Service;

    #endregion

    internal sealed class AnchorHostViewModel : ViewModelBase, IAnchorHostViewModel
    {
        public AnchorHostViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
            : base(xspProvider, prismProvider)
        {
        }
    }
}
