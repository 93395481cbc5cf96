/*
 * Owns a parallel and a sequential VDM provider and uses a ConnectorConfigured event to keep only
 * one of them. Both providers subscribe in their own constructors, so until that event arrives
 * each of them answers the same FetchVdm and ExecuteAction events. The event purges the provider
 * that does not match the connector's mode. Dispose drops this object's own subscription and then
 * purges whichever provider is left.
 */
using System;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Services.Core;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using DalveRo.DS.Query.Depot;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
    internal sealed class VdmProvider : IDisposable
    {
        private IPubSub fPubSub;
        private IXLogger fLogger;
        private VdmParallelProvider fParallelProvider;
        private VdmSequentialProvider fSequentialProvider;

        public VdmProvider(IPubSub pubsub, IXLogger logger,
            VdmParallelProvider paraProvider, VdmSequentialProvider seqProvider)
        {
            fPubSub = pubsub;
            fLogger = logger;
            fParallelProvider = paraProvider;
            fSequentialProvider = seqProvider;

            _Subscribe();
        }

        public void Dispose()
        {
            // The null check lets Dispose run more than once without purging the bus again.
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            fLogger = null;
            _DisposeParallelProvider();
            _DisposeSequentialProvider();
        }

        private void _DisposeParallelProvider()
        {
            // The null check lets this run from both the event handler and Dispose without purging
            // the same provider twice.
            if (fParallelProvider != null)
            {
                fParallelProvider.Purge();
                fParallelProvider = null;
            }
        }

        private void _DisposeSequentialProvider()
        {
            if (fSequentialProvider != null)
            {
                fSequentialProvider.Purge();
                fSequentialProvider = null;
            }
        }

        // Main thread
        private void _Handle(ConnectorConfigured e)
        {
            // Dispose the provider that does not match
            // the operation mode of the connection.
            if (e.ParallelOperation)
            {
                _DisposeSequentialProvider();
            }
            else
            {
                // A purged provider is never recreated. A first event in parallel mode followed by
                // one in sequential mode purges both providers, and then no provider answers VDM
                // requests.
                _DisposeParallelProvider();
            }
        }

        // Main thread
        private void _Subscribe()
        {
            fPubSub.Subscribe<ConnectorConfigured>(_Handle);
        }

    } // VdmProvider
} // DalveRo.DS.Query.Providers
