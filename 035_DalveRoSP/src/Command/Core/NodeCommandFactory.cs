/*
 * Registers the command table for nodes with the shared factory base, following the same pattern
 * as the container factory. Besides named action keys, the table uses bare integer keys: 1000 to
 * 1007, 106 and 107. These are the same integers that NodeCommandProvider adds to its candidate
 * sets and swaps between. A change to one of these numbers must therefore be made in both places
 * so that the table and the provider still agree.
 */
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Command;


using ICommandFactory = DalveRo.Wpf.Library.Command.ICommandFactory;

namespace DalveRo.SP.Command.Core
{
    /// <summary>
    /// Serves both the node factory interface and the library's command factory interface from one
    /// table. All lookup and creation behaviour comes from CommandFactoryBase.
    /// </summary>
    internal sealed class NodeCommandFactory : CommandFactoryBase, INodeCommandFactory, ICommandFactory
    {
        #region fields.

        /// <summary>
        /// Each entry's arguments are, in order, action key, image key, text key and group number.
        /// Group 3 holds keys 1000 to 1003, group 4 holds 1004 and 1005, and group 5 holds 1006 and
        /// 1007. Group 8 collects all six compare entries, including the bare keys 107 and 106. The
        /// table has no entries for groups 9 and above.
        /// </summary>
        private static readonly CommandInfo[] NodeCommandInfoCollection =
        {
            #region (actionKey, imageKey, nlsKey, groupNumber)

            new CommandInfo(ActionKeyCollection.RefreshView,        ImageKey.Refresh,           NlsKey.UpdateView,          0),
            new CommandInfo(ActionKeyCollection.ViewVersions,       ImageKey.None,              NlsKey.ViewVersions,        0),
            new CommandInfo(ActionKeyCollection.ViewProperties,     ImageKey.Properties,        NlsKey.MetaData,            0),

            //----- Navigate/Collapse -----
            new CommandInfo(ActionKeyCollection.NavigateTo,         ImageKey.UpFolder,          NlsKey.ToParentFolder,      1),
            new CommandInfo(ActionKeyCollection.Collapse,           ImageKey.StatusCollapse,    NlsKey.CollapseAndSelect,   1),
            
            //----- Navigate -----
            new CommandInfo(ActionKeyCollection.ToFirst,            ImageKey.NavigateFirst,     NlsKey.ToFirstFolder,       2),
            new CommandInfo(ActionKeyCollection.ToLast,             ImageKey.NavigateLast,      NlsKey.ToLastFolder,        2),

            new CommandInfo(1000,                                   ImageKey.NavigateLeft,      NlsKey.ToPreviousFolder,    3),
            new CommandInfo(1001,                                   ImageKey.NavigateRight,     NlsKey.ToNextFolder,        3),
            new CommandInfo(1002,                                   ImageKey.NavigateBackward,  NlsKey.ToPreviousNode,      3),
            new CommandInfo(1003,                                   ImageKey.NavigateForward,   NlsKey.ToNextNode,          3),

            new CommandInfo(1004,                                   ImageKey.NavigateUpward,    NlsKey.ToPreviousItem,      4),
            new CommandInfo(1005,                                   ImageKey.NavigateDownward,  NlsKey.ToNextItem,          4),

            new CommandInfo(1006,                                   ImageKey.SortAscending,     NlsKey.ToPreviousEdited,    5),
            new CommandInfo(1007,                                   ImageKey.SearchForward,     NlsKey.ToNextEdited,        5),

            new CommandInfo(ActionKeyCollection.ExpandWithChildren, ImageKey.StatusExpand,      NlsKey.ExpandWithChildren,  6),

            new CommandInfo(ActionKeyCollection.ShowProgressList,   ImageKey.ShowFolder,        NlsKey.ShowFolder,          7),

            //----- Compare -----
            new CommandInfo(107,                                    ImageKey.None,              NlsKey.CompareNode,         8),
            new CommandInfo(106,                                    ImageKey.None,              NlsKey.CompareContent,      8),
            new CommandInfo(ActionKeyCollection.CompareNoComment,   ImageKey.None,              NlsKey.CompareNoComment,    8),
            new CommandInfo(ActionKeyCollection.CompareProperty,    ImageKey.None,              NlsKey.CompareProperty,     8),
            new CommandInfo(ActionKeyCollection.CompareOrder,       ImageKey.None,              NlsKey.CompareOrder,        8),
            new CommandInfo(ActionKeyCollection.CompareRule,        ImageKey.None,              NlsKey.CompareRule,         8),

            #endregion
        };

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="NodeCommandFactory"/> class.
        /// </summary>
        public NodeCommandFactory(IImageService imageService,
                                  IL10NService l10NService)
            : base(imageService, l10NService)
        {
            // Runs once per instance, after the base constructor has stored the services. Every
            // instance registers the same static array.
            _AddCommandInfoCollection(NodeCommandInfoCollection);
        }
    }
}
