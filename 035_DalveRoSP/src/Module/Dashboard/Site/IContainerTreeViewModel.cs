/*
 * Container tree contract: root node view models, a command collection with a write-only nullable
 * visibility flag, a write-only role, per-node command-state updates, memento save and restore,
 * and ShutDown.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Model;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Dashboard.Site
{
    internal interface IContainerTreeViewModel
    {
        IEnumerable<IXNodeViewModel> RootCollection { get; }
        bool? IsCommandCollectionVisible { set; }
        IEnumerable<ICommandViewModel> CommandCollection { get; }
        DashboardRole Role { set; }
        void UpdateCommandStates(IXNodeViewModel target, CommandMode mode);

        /// <summary>
        /// Takes and returns the same memento type that ISpMemento stores by name, so tree state
        /// can round-trip through user data.
        /// </summary>
        void ApplyMemento(IXContainerViewModelMemento memento);
        IXContainerViewModelMemento CreateMemento();
        void ShutDown();
    }
}
