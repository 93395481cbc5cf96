/*
 * Fetches all properties of a repository object and publishes them as one event. FetchProperties
 * starts the fetch as a long task through ParallelHelper and hands its OpResult to
 * _DoneFetchProperties, which publishes either PropertiesReady or a logged OperationFailed.
 * Failures inside the fetch's try block are carried back in the result rather than thrown.
 */
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Dfs;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Log;
using System;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.Services.Core;
using DalveRo.Kit;

namespace DalveRo.DS.Query.Repository
{
    internal sealed class RepositoryProvider : IDisposable,
        IRepositoryProvider
    {
        private IPublisher fPub;
        private IXLogger fLogger;
        private IDfsHelper fHelper;
        private IFactory fDfs;

        public RepositoryProvider(IPublisher pub, IXLogger logger, IDfsHelper helper, IFactory dfs)
        {
            fPub = pub;
            fLogger = logger;
            fHelper = helper;
            fDfs = dfs;
        }

        public void Dispose()
        {
            fPub = null;
            fLogger = null;
            fHelper = null;
            fDfs = null;
        }

        #region IRepositoryProvider

        /// <summary>
        /// Returns at once; the outcome arrives only as a published event, not as a return value.
        /// </summary>
        public void FetchProperties(String oid, bool current = true)
        {
            ParallelHelper.ContinueOnMainThread(
                ParallelHelper.StartLongTask(
                () =>
                {
                    return _StartFetchProperties(oid, current);
                }),
            _DoneFetchProperties);
        }

        #endregion IRepositoryProvider

        #region Methods

        private OpResult<PropertiesReady> _StartFetchProperties(String oid, bool current)
        {
            var curId = oid;
            if (current)
            {
                // With current set, oid is swapped for the id that CurrentData reports; when
                // CurrentData gives null or its CurrentId is null, oid is kept.
                curId = fHelper.CurrentData(oid)?.CurrentId ?? oid;
            }

            var idSet = fDfs.CreateIdSetFromId(curId);

            var fetchProfile = new PropertyProfile
            {
                FilterMode = PropertyFilterMode.ALL
            };

            var opOptions = new OperationOptions
            {
                PropertyProfile = fetchProfile
            };

            var result = new OpResult<PropertiesReady>();

            try
            {
                // Only the first returned object is read. If Get returns none, FirstOrDefault
                // gives null, the Properties access throws, and the catch records it like any
                // other failure.
                var propSet = fDfs.ObjectService.Get(idSet, opOptions).DataObjects.FirstOrDefault().Properties;

                var propColl = new PropertiesReady();
                var iter = propSet.Iterator();
                while (iter.MoveNext())
                {
                    var prop = iter.Current;
                    // Each property becomes a name-to-string entry, so typed values arrive in
                    // their string form.
                    propColl.Add(prop.Name, prop.GetValueAsString());
                }

                result.Value = propColl;
            }
            catch (Exception oops)
            {
                result.Exception = oops;
            }
            return result;
        }

        private void _DoneFetchProperties(OpResult<PropertiesReady> result)
        {
            // HasError decides the branch; a failure is both logged and published, so listeners
            // see failures as events too.
            if (result.HasError)
            {
                var failed = new OperationFailed();
                failed.Add(result.Exception);
                failed.Log(fLogger);
                fPub.Publish(failed);
            }
            else
            {
                fPub.Publish(result.Value);
            }
        }

        #endregion Methods
    }
}
