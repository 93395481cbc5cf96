/*
 * Start page with a single connect command, under ILifeCycle.
 */
using System.Windows.Input;
using DalveRo.Library.Feature;

namespace DalveRo.SP.Module.Shell.Start
{
    internal interface IStartViewModel : ILifeCycle
    {
        ICommand ConnectCommand { get; }
    }
}
