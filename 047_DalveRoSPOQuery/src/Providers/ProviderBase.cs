/*
 * Shared base for providers that fetch SharePoint content. It resolves sessions from the depot and
 * asks over the pub/sub bus for them to connect. It builds fetch info for a container and
 * publishes updates or failures back as messages. Every service is read through one
 * IProviderServices object given at construction. Further helpers build SharePoint file and folder
 * handles by id or by server-relative URL. Disposing purges the bus and then calls Nullify on the
 * instance.
 */
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.SharePoint;
using System;
using System.Threading.Tasks;
using SPFile = Microsoft.SharePoint.Client.File;
using SPFolder = Microsoft.SharePoint.Client.Folder;
using static DalveRo.SPO.SharePoint.Extensions;
using ISPService = DalveRo.SPO.SharePoint.IService;
using ISPFactory = DalveRo.SPO.SharePoint.IFactory;
using SPClientContext = Microsoft.SharePoint.Client.ClientContext;

namespace DalveRo.SPO.Query.Providers
{
    internal abstract class ProviderBase : IDisposable
    {
        #region Common

        private protected SPClientContext _CreateContext(ISession session) => Sp.CreateContext(session);

        #endregion

        #region Task

        /// <summary>
        /// Returns the inner exception of a faulted task, or null when the task has no exception.
        /// If observing throws an AggregateException, its inner exception is logged and returned
        /// instead.
        /// </summary>
        private protected Exception _CheckTaskError(Task t)
        {
            try
            {
                t.ObserveException();
                return t.Exception?.InnerException;
            }
            catch (AggregateException exc)
            {
                Logger?.Error(exc.InnerException);
                return exc.InnerException;
            }
        }

        /// <summary>
        /// Returns false when the depot has no session for the entry id. A connected session gets a
        /// SessionConnected announcement. Otherwise RequestConnect is published and IsConnected is
        /// read right after, so the result is true only if a subscriber connected the session
        /// during the publish.
        /// </summary>
        private protected bool _ConnectSession(string entryId, Message src)
        {
            var se = Depot.FindSession(entryId);
            if (se == null) return false;

            if (se.IsConnected)
            {
                PubSub.Publish(new SessionConnected(src, se));
                return se.IsConnected;
            }

            PubSub.Publish(new RequestConnect(src, se));
            return se.IsConnected;
        }

        private protected ContainerFetchInfo _CreateFetchInfo(FetchObject e)
        {
            // Each failure path returns a ContainerFetchInfo built from a reason string instead of
            // throwing, so callers must check the result. Only the missing-session and
            // missing-container cases are logged.
            if (!_ConnectSession(e.EntryId, e))
            {
                var reason = "Cannot connect";
                return new ContainerFetchInfo(reason);
            }

            var result = new ContainerFetchInfo(Depot, e);
            if (result.Session == null)
            {
                var reason = $"Cannot find session for {e.EntryId}";
                Logger.Info(reason);

                return new ContainerFetchInfo(reason);
            }

            if (result.Container == null)
            {
                var reason = $"Cannot find container: {e.ObjectId}";
                Logger.Info(reason);
                return new ContainerFetchInfo(reason);
            }

            return result;
        }

        /// <summary>
        /// Publishes the container's cached children as a ContainerUpdated with the flag set to
        /// true. The timer covers only the publish, and its duration is read after the using block
        /// ends.
        /// </summary>
        private protected void _FetchFromCache(Message src, ContainerFetchInfo info)
        {
            var result = new CmsSyncResult(info.Children, info.Container);
            Timer t;
            using (t = new Timer(0))
            {
                PubSub.Publish(new ContainerUpdated(src, result, true));
            }
            Logger.Info($"_FetchFromCache.ContainerUpdated-src-{t.DurationDisplay}");
        }

        #endregion

        #region Error

        private protected void _ContainerFetchFailed(Task t, CmsId cid, Message src)
        {
            // The failure message carries the exception text, or null when the task holds no
            // exception.
            var exc = _CheckTaskError(t);
            PubSub.Publish(new ObjectFetchFailed(src, exc?.Message, cid));
        }

        private protected void _Error(Exception ex)
        {
            // The log call is wrapped in an action and handed to InvokeOnMain with true rather
            // than called directly.
            new Action(() =>
            {
                Logger?.Error(ex);

            }).InvokeOnMain(true);
        }

        #endregion

        #region File/Folder

        private protected static SPFile _CreateSPFile(ICmsObject obj, SPClientContext spCtx) =>
            _CreateSPFile(obj.ChronicleId, obj.ServerRelativeUrl, spCtx);

        private protected static SPFile _CreateSPFile(string uid, string relUrl, SPClientContext spCtx)
        {
            // A file is looked up by id only when the context is online and the id has a value.
            // The id must then parse as a Guid, or the Guid constructor throws. Otherwise the
            // server-relative URL is used.
            if (spCtx.IsOnline() && uid.HasValue()) return spCtx.Web.GetFileById(new Guid(uid));
            return spCtx.Web.GetFileByServerRelativeUrl(relUrl);
        }

        private protected static SPFolder _CreateSPFolder(ICmsObject obj, SPClientContext spCtx) =>
            _CreateSPFolder(obj.ServerRelativeUrl, spCtx);

        private protected static SPFolder _CreateSPFolder(string relUrl, SPClientContext spCtx)
        {
            return spCtx.Web.GetFolderByServerRelativeUrl(relUrl);
        }

        #endregion

        #region Virtuals

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return early, so the bus is purged only once.
            if (disposedValue) return;

            PubSub?.Purge();
            this.Nullify();

            disposedValue = true;
        }

        #endregion

        #region ctor/dtor

        bool disposedValue;
        public ProviderBase(IProviderServices services)
        {
            _setServices(services);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set only in the constructor through _setServices. Every service property reads through
        /// it on each access.
        /// </summary>
        private protected IProviderServices fServices { get; private set; }
        private void _setServices(IProviderServices services) => fServices = services;

        private protected IPubSub PubSub => fServices.PubSub;
        private protected IXLogger2 Logger => fServices.Logger;
        private protected ISPService Sp => fServices.SpService;

        private protected ISPFactory Factory => fServices.Factory;
        private protected IObjectDepot Depot => fServices.Depot;
        #endregion
    }
}
