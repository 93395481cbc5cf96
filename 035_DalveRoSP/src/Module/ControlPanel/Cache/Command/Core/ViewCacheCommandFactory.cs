/*
 * Cache command factory for view use, offering four commands built from the OpenFolderForChildren,
 * OpenItem, MapNetworkFolderForView and Reveal actions. The constructor registers the static
 * command infos and then builds and activates the collection through the base class. Reveal is
 * shared with the edit factory; the other three actions differ.
 */
using System.Collections.Generic;
using DalveRo.Library;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Session;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Module.ControlPanel.Cache.Command.Core {
  internal sealed class ViewCacheCommandFactory : CacheCommandFactoryBase, IViewCacheCommandFactory {
    /// <summary>
    /// Each entry pairs a WellKnownActions value, cast to int to serve as the action key, with an
    /// image key and a localization key.
    /// </summary>
    private static readonly CommandInfo[] CommandInfoItems = {
      new CommandInfo((int) WellKnownActions.OpenFolderForChildren, ImageKey.OpenedFolder, NlsKey.OpenFolderForChildren),
      new CommandInfo((int) WellKnownActions.OpenItem, ImageKey.BlankPage, NlsKey.OpenItem),
      new CommandInfo((int) WellKnownActions.MapNetworkFolderForView, ImageKey.FolderNetworkMap, NlsKey.MapNetworkFoldersForView),
      new CommandInfo((int) WellKnownActions.Reveal, ImageKey.Reveal, NlsKey.RevealInFileExplorer),
    };


    public ViewCacheCommandFactory(IImageService imageService, IL10NService l10NService, IPubSub pubsub, ISessionManager sessionManager)
      : base(imageService, l10NService, pubsub, sessionManager) {
      _AddCommandInfoCollection(CommandInfoItems);
      _InitializeCommandCollection();
    }
    /// <summary>
    /// Explicit interface member that forwards to the inherited CreateCommandCollection, letting a
    /// caller supply its own callback instead of _ExecuteCommand.
    /// </summary>
    IEnumerable<ICommandViewModel> ICommandFactory.CreateCommandCollection(System.Action<int> b) {
      return CreateCommandCollection(b);
    } // ICommandFactory.CreateCommandCollection
  } // class - ViewCacheCommandFactory
} // namespace - DalveRo.SP.Module.ControlPanel.Cache.Command.Core
