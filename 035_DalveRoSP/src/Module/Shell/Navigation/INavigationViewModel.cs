/*
 * Navigation pane: root containers, a command collection whose visibility flag is write-only and
 * nullable, and commands for selection change and for actions, under ILifeCycle.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Module.Shell.Navigation
{
    internal interface INavigationViewModel : ILifeCycle
    {
        IEnumerable<IXContainerViewModel> RootContainers { get; }
        IEnumerable<ICommandViewModel> CommandCollection { get; }
        bool? IsCommandCollectionVisible { set; }
        ICommand SelectionChangedCommand { get; }
        ICommand ActionCommand { get; }
   }
}
