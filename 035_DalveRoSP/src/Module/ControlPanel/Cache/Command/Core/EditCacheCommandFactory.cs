/*
 * Cache command factory for edit use, offering four commands built from the Checkout, Checkin,
 * MapNetworkFolder and Reveal actions. The constructor registers the static command infos and then
 * builds and activates the collection through the base class. Executing any command publishes the
 * base class's cache request with that action's key.
 */
using System.Collections.Generic;
using DalveRo.Library;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Session;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Module.ControlPanel.Cache.Command.Core {
  internal sealed class EditCacheCommandFactory : CacheCommandFactoryBase, IEditCacheCommandFactory {
    /// <summary>
    /// Each entry pairs a WellKnownActions value, cast to int to serve as the action key, with an
    /// image key and a localization key.
    /// </summary>
    private static readonly CommandInfo[] CommandInfoItems = {
      new CommandInfo((int) WellKnownActions.Checkout, ImageKey.Checkout, NlsKey.Checkout),
      new CommandInfo((int) WellKnownActions.Checkin, ImageKey.Checkin, NlsKey.Checkin),
      new CommandInfo((int) WellKnownActions.MapNetworkFolder, ImageKey.FolderNetworkMap, NlsKey.MapNetworkFolders),
      new CommandInfo((int) WellKnownActions.Reveal, ImageKey.Reveal, NlsKey.RevealInFileExplorer),
    };


    public EditCacheCommandFactory(IImageService imageService, IL10NService l10NService, IPubSub pubsub, ISessionManager sessionManager)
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
  } // class - EditCacheCommandFactory
} // namespace - DalveRo.SP.Module.ControlPanel.Cache.Command.Core
