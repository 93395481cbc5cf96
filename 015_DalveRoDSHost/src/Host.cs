/*
 * Loads an add-in in response to pub/sub messages and exposes it through IHost. A
 * ConnectorConfigured message creates the add-in from its AddinInfo while a LibraryResolver serves
 * assemblies from the add-in folder. A DfsContextInitialized message then initializes the add-in
 * with the service context and this host. A Shutdown command unloads it, and the subscriptions
 * start in the constructor.
 */
using System;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Addin;
using DalveRo.Kit.Events;
using DalveRo.Log;

using IServiceContext = Renrilio.Garredex.FS.Runtime.Context.IServiceContext;

namespace DalveRo.DS.Host
{
    public interface IHost
    {
        IAddin Addin { get; }
    }

    internal sealed class Host : IDisposable, IHost, IHostView
    {
        public Host(IPubSub pubsub, INls nls, IXLogger logger, string addinPath)
        {
            fPubSub = pubsub;
            fNls = nls;
            fLogger = logger;
            fAddinPath = addinPath;
            _Subscribe();
        }

        // IDisposable
        public void Dispose()
        {
            // Dispose purges the pub/sub and drops the add-in reference without calling ShutDown.
            fPubSub?.Purge();
            fPubSub = null;
            fNls = null;
            fLogger = null;
            fAddin = null;
        }
        // IDisposable

        // IHost
        public IAddin Addin => fAddin;
        // IHost

        private void _Handle(ConnectorConfigured e)
        {
            // Only the first configuration loads an add-in; later ones are ignored while one is
            // held. The resolver is disposed as soon as _Load returns, so its lookup only helps
            // with assemblies requested during creation.
            if (fAddin == null)
                using (new LibraryResolver(fAddinPath))
                    _Load(e.AddinInfo);
        }

        private void _Handle(DfsContextInitialized e)
        {
            // The as-cast yields null for a context of another type, and that null still reaches
            // Initialize.
            var context = e.Context as IServiceContext;
            fAddin?.Initialize(context, this);
        }

        private void _Handle(DalveRo.DS.Common.Commands.Shutdown cmd)
        {
            // If ShutDown throws, the error is logged and fAddin stays set, because the reset line
            // is skipped.
            _SafeCall(_Unload);
        }

        private void _Subscribe()
        {
            fPubSub
                .Subscribe<ConnectorConfigured>(_Handle)
                .Subscribe<DfsContextInitialized>(_Handle)
                .Subscribe<DalveRo.DS.Common.Commands.Shutdown>(_Handle);
        }

        private void _SafeCall(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                fLogger.Error(ex);
            }
        }

        private void _Load(AddinInfo addinInfo)
        {
            try
            {
                // A null AddinInfo leaves fAddin null, and creation errors are logged, so the host
                // carries on without an add-in.
                fAddin = addinInfo?.Create<IAddin>(fAddinPath);
            }
            catch (Exception ex)
            {
                fLogger.Error(ex);
            }
        }

        private void _Unload()
        {
            fAddin?.ShutDown();
            fAddin = null;
        }

        private IPubSub fPubSub;
        private INls fNls;
        private IXLogger fLogger;
        private string fAddinPath;
        private IAddin fAddin;
    }
}
