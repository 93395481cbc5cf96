/*
 * Owns the parallel and sequential folder providers and keeps only the one the connector
 * configuration asks for. Both providers are live from construction until ConnectorConfigured
 * arrives, and then _Handle purges the unused one. Dispose purges this class's own bus and
 * whichever providers remain.
 */
using System;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Query.Depot;
using DalveRo.Kit.Events;
using DalveRo.Log;

namespace DalveRo.DS.Query.Providers
{
   internal sealed class FolderProvider : IDisposable
   {
      private IPubSub fPubSub;
      private IXLogger fLogger;
      private FolderParallelProvider fParallelProvider;
      private FolderSequentialProvider fSequentialProvider;

      public FolderProvider(IPubSub pubsub, IXLogger logger, FolderParallelProvider paraProvider, FolderSequentialProvider seqProvider)
      {
         fPubSub = pubsub;
         fLogger = logger;
         fParallelProvider = paraProvider;
         fSequentialProvider = seqProvider;

         _Subscribe();
      }

      /// <summary>
      /// Each helper nulls its field after purging, so a provider already dropped by _Handle is
      /// skipped here, and a second Dispose does nothing.
      /// </summary>
      public void Dispose()
      {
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

      /// <summary>
      /// When ParallelOperation is true the parallel provider is kept, and when it is false the
      /// sequential one is kept.
      /// </summary>
      private void _Handle(ConnectorConfigured e)
      {
         if (e.ParallelOperation)
         {
            _DisposeSequentialProvider();
         }
         else
         {
            _DisposeParallelProvider();
         }
      }

      private void _Subscribe()
      {
         fPubSub.Subscribe<ConnectorConfigured>(_Handle);
      }
   }
}
