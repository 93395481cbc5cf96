/*
 * Defines the navigation command set: four navigate commands and five collapse and expand
 * commands, each mapping an action key to a localized name with no image. The constructor hands
 * both groups to the base factory, navigate commands first.
 */
using System.Linq;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Command.Core
{
    internal sealed class NavigationCommandFactory : CommandFactoryBase, INavigationCommandFactory, ICommandFactory
    {
        private static readonly CommandInfo[] NavigateToCommandCollection =
        {
            new CommandInfo((int)NavigationCommandKey.NavTo, ImageKey.Null, NlsKey.NavigateToBrowseName),
            new CommandInfo((int)NavigationCommandKey.NavToInline, ImageKey.Null, NlsKey.NavigateToInlineName),
            new CommandInfo((int)NavigationCommandKey.NavRel, ImageKey.Null, NlsKey.NavigateRelatedName),
            new CommandInfo((int)NavigationCommandKey.NavRelInline, ImageKey.Null, NlsKey.NavigateRelatedInlineName)
        };

        /// <summary>
        /// SpinUp is the only entry in either group flagged with a separator.
        /// </summary>
        private static readonly CommandInfo[] CollapseCommandCollection =
        {
            new CommandInfo((int)NavigationCommandKey.CollapseAll, ImageKey.Null, NlsKey.CollapseAllName),
            new CommandInfo((int)NavigationCommandKey.ExpandAll, ImageKey.Null, NlsKey.ExpandAllName),
            new CommandInfo((int)NavigationCommandKey.CollapseLinks, ImageKey.Null, NlsKey.CollapseLinksName),
            new CommandInfo((int)NavigationCommandKey.ExpandLinks, ImageKey.Null, NlsKey.ExpandLinksName),
            new CommandInfo((int)NavigationCommandKey.SpinUp, ImageKey.Null, NlsKey.SpinUpName, Separator:true)
        };

        public NavigationCommandFactory(IImageService imageService, IL10NService l10NService) : base(imageService, l10NService)
        {
            // Concat keeps the navigate group ahead of the collapse group, giving nine entries in
            // declaration order.
            _AddCommandInfoCollection(NavigateToCommandCollection.Concat(CollapseCommandCollection));
        }
    }
}
