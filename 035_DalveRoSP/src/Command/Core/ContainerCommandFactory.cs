/*
 * Builds a fixed table of commands for a container and registers it with the shared factory base,
 * which also receives the image and localization services. Each entry pairs an action key with an
 * image key, a localized text key and a group number. The constructor hands over the whole table
 * in one call, so the order and grouping of the array are exactly what the base receives. To
 * change what a container offers, edit the table; the class has no other logic.
 */
using System.Collections.Generic;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Command;


using ICommandFactory = DalveRo.Wpf.Library.Command.ICommandFactory;

namespace DalveRo.SP.Command.Core
{
    /// <summary>
    /// Implements both the container-specific factory interface and the library's command factory
    /// interface using a single registered table. Everything beyond registering that table is done
    /// by CommandFactoryBase.
    /// </summary>
    internal sealed class ContainerCommandFactory : CommandFactoryBase, IContainerCommandFactory, ICommandFactory
    {
        #region fields.

        /// <summary>
        /// Group numbers set the menu sections; entries with the same number are shown together.
        /// </summary>
        private static readonly CommandInfo[] ContainerCommandInfoCollection =
        {
            #region [0]: ActionKey, [1]: ImageKey, [2]: NlsKey, [3]: GroupNumber

            new CommandInfo(ActionKeyCollection.RefreshView,        ImageKey.Refresh,           NlsKey.UpdateView,          0),
            new CommandInfo(ActionKeyCollection.ViewVersions,       ImageKey.None,              NlsKey.ViewVersions,        0),
            new CommandInfo(ActionKeyCollection.ViewProperties,     ImageKey.Properties,        NlsKey.MetaData,            0),

            //----- Navigate/Collapse -----
            new CommandInfo(ActionKeyCollection.NavigateTo,         ImageKey.UpFolder,          NlsKey.ToParentFolder,      1),
            new CommandInfo(ActionKeyCollection.Collapse,           ImageKey.StatusCollapse,    NlsKey.CollapseAndSelect,   1),
            
            //----- Sort -----
            new CommandInfo(ActionKeyCollection.SortByName,         ImageKey.SortByName,        NlsKey.SortByName,          2),
            new CommandInfo(ActionKeyCollection.SortByType,         ImageKey.SortByType,        NlsKey.SortByType,          2),
            new CommandInfo(ActionKeyCollection.SortAscending,      ImageKey.SortAscending,     NlsKey.SortAscending,       3),
            new CommandInfo(ActionKeyCollection.SortDescending,     ImageKey.SortDescending,    NlsKey.SortDescending,      3),

            //----- Create -----
            new CommandInfo(ActionKeyCollection.New,                ImageKey.New,               NlsKey.NewFolder,           4),
            new CommandInfo(ActionKeyCollection.Upload,             ImageKey.None,              NlsKey.Upload,              4),
            new CommandInfo(ActionKeyCollection.UploadForAssetLike, ImageKey.Upload,            NlsKey.UploadForAssetLike,  4),
            
            new CommandInfo(ActionKeyCollection.LaunchDtdManager,   ImageKey.None,              NlsKey.LaunchDtdEditor,     5),
            new CommandInfo(ActionKeyCollection.LaunchExplorer,     ImageKey.SortDescending,    NlsKey.LaunchExplorer,      5),
            new CommandInfo(ActionKeyCollection.LaunchWebDAV,       ImageKey.None,              NlsKey.LaunchWebDAV,        5),
            new CommandInfo(ActionKeyCollection.LaunchWebSite,      ImageKey.None,              NlsKey.LaunchWebSite,       5),

            //----- List View -----
            new CommandInfo(ActionKeyCollection.SearchAll,          ImageKey.ShowAll,           NlsKey.ShowAll,             6),
            new CommandInfo(ActionKeyCollection.SearchInFolder,     ImageKey.ShowFolder,        NlsKey.ShowFolder,          6),
            
            //----- Cutoff -----
            new CommandInfo(ActionKeyCollection.Cutoff,             ImageKey.None,              NlsKey.Cutoff,              7),

            //----- Delete -----
            new CommandInfo(ActionKeyCollection.Delete,             ImageKey.Delete,            NlsKey.DeleteFolders,       8),

            //----- Compare -----
            new CommandInfo(ActionKeyCollection.CompareNoComment,   ImageKey.None,              NlsKey.CompareNoComment,    9),
            new CommandInfo(ActionKeyCollection.CompareProperty,    ImageKey.None,              NlsKey.CompareProperty,     9),
            new CommandInfo(ActionKeyCollection.CompareOrder,       ImageKey.None,              NlsKey.CompareOrder,        9),
            new CommandInfo(ActionKeyCollection.CompareRule,        ImageKey.None,              NlsKey.CompareRule,         9),
            new CommandInfo(ActionKeyCollection.CompareFolder,      ImageKey.None,              NlsKey.CompareFolder,       9),
            
            #endregion
        };

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerCommandFactory"/> class.
        /// </summary>
        public ContainerCommandFactory(IImageService imageService,
                                       IL10NService l10NService)
            : base(imageService, l10NService)
        {
            // Runs once per instance, after the base constructor has stored the two services.
            // Every instance passes the same static array.
            _AddCommandInfoCollection(ContainerCommandInfoCollection);
        }
    }
}
