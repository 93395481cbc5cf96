/*
 * Shared base for cache command factories. A subclass registers its command infos, then calls
 * _InitializeCommandCollection. That method builds the collection through CreateCommandCollection,
 * with _ExecuteCommand as the callback, and activates each command; CommandCollection stays null
 * until this call. Running a command publishes CacheCommandRequestedEvent with its action key and
 * the absolute urls of the items last passed to RefreshCommandStates.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Domain.Session;
using DalveRo.SP.Module.ControlPanel.Cache.Event;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Module.ControlPanel.Cache.Command.Core {
  internal class CacheCommandFactoryBase : CommandFactoryBase {
    protected CacheCommandFactoryBase(IImageService imageService, IL10NService l10NService, IPubSub pubsub, ISessionManager sessionManager)
      : base(imageService, l10NService) {
      fPublisher = pubsub;
      fSessionManager = sessionManager;
    }

    public ObservableCollection<ICommandViewModel> CommandCollection { get; private set; }

    /// <summary>
    /// Only replaces the remembered target items; commands executed afterwards act on these.
    /// </summary>
    public void RefreshCommandStates(IEnumerable<ISpCacheItemData> items) {
      fTargetItems.Clear();
      fTargetItems.AddRange(items);
    }

    protected void _InitializeCommandCollection() {
      CommandCollection = new ObservableCollection<ICommandViewModel>();
      CommandCollection.AddRange(CreateCommandCollection(_ExecuteCommand));
      CommandCollection.ForEach(c => c.Activate());
    }

    protected void _ExecuteCommand(int actionKey) {
      fPublisher.Publish(new CacheCommandRequestedEvent {
        ActionKey = actionKey,
        SelectedItemUrls = _SelectedItemUrls,
      });
    }

    /// <summary>
    /// Select is deferred, so each url is converted when the published sequence is enumerated, from
    /// whatever fTargetItems holds at that moment.
    /// </summary>
    private IEnumerable<string> _SelectedItemUrls { get { return fTargetItems.Select(item => fSessionManager.ToAbsoluteUrl(item.NixPath)); } }

    private readonly IPublisher fPublisher;
    private readonly ISessionManager fSessionManager;
    private readonly List<ISpCacheItemData> fTargetItems = new List<ISpCacheItemData>();
  } // class - CacheCommandFactoryBase
} // namespace - DalveRo.SP.Module.ControlPanel.Cache.Command.Core
