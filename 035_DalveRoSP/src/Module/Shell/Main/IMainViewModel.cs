/*
 * Main page made of a navigation pane and an anchor host, under the ILifeCycle contract.
 */
using DalveRo.Library.Feature;
using DalveRo.SP.Module.Shell.Anchor;
using DalveRo.SP.Module.Shell.Navigation;

namespace DalveRo.SP.Module.Shell.Main
{
    internal interface IMainViewModel : ILifeCycle
    {
        INavigationViewModel Navigation { get; }
        IAnchorHostViewModel AnchorHost { get; }
    }
}
