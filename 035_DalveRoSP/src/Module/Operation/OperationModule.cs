/*
 * Registers the operation module's services and view with the container when the module is
 * initialized: the group service and controller through RegisterSingleton, and the inline view
 * manager, view and view model through RegisterType.
 */
using Microsoft.Practices.Prism.Regions;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Module.Operation.Core;
using DalveRo.Wpf.Library.Base;

#pragma warning disable 1591

namespace DalveRo.SP.Module.Operation
{
    internal sealed class OperationModule : ModuleBase
    {
        public override void Initialize()
        {
            RegisterSingleton<IOperationGroupService, OperationGroupService>();
            RegisterSingleton<IOperationController, OperationController>();
            RegisterType<IInlineViewManager, InlineViewManager>();
            RegisterType<OperationView>();
            RegisterType<IOperationViewModel, OperationViewModel>();
        }
    }
}
