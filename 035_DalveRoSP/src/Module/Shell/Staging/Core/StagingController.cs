/*
 * Provides the staging feature's shell controller: it hands its three providers to the shared
 * base, passes null as the base's fourth argument and adds no behaviour of its own.
 */
using DalveRo.SP.Module.Shell.Base;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.ViewModel;

namespace DalveRo.SP.Module.Shell.Staging.Core
{
    internal sealed class StagingController : ShellFeatureControllerBase, IStagingController
    {
        public StagingController(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
            IViewModelProvider viewModelProvider)
            : base(xspProvider, prismProvider, viewModelProvider, null)
        {

        }
    }
}
