/*
 * Fetches repository objects on a background task and then publishes the outcome on the main
 * thread. The background work resolves relation IDs to their target IDs. It then either fetches
 * content, after taking out items that published edit-cache and viewer-cache queries already
 * answer, or fetches properties of current versions only. The fChanged, fContinue and fFailure
 * events collect results and errors, and _Initialize replaces them on every Process call. _Notify
 * publishes the failure first when it has errors, then FetchDone and ObjectsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Dfs;
using DalveRo.DS.Query.Depot;
using DalveRo.DS.Query.Events;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Extensions;
using XD = Renrilio.Garredex.FS.DataModel.Core;

namespace DalveRo.DS.Query.Fetch
{
    internal sealed class Fetch: IFetch
    {
        public Fetch(IPublisher pub, IXLogger logger, INls nls, IFactory dfs,
            IDfsHelper helper, ICmsDataFactory dataFactory)
        {
            fPub = pub;
            fLogger = logger;
            fNls = nls;

            fDfs = dfs;
            fHelper = helper;
            fDataFactory = dataFactory;
        }

        /// <summary>
        /// _Initialize must run before the task starts, because _StartFetch reads fPackages and
        /// writes fContinue and fFailure.
        /// </summary>
        public void Process(string trigger, IEnumerable<FetchPackage> pkgs)
        {
            _Audit(trigger, pkgs);
            _Initialize(trigger, pkgs);
            // _StartFetch runs off the main thread, and _DoneFetch is continued on the main thread
            // with the finished task.
            Task t = ParallelHelper.StartLongTask(_StartFetch);
            ParallelHelper.ContinueOnMainThread(t, _DoneFetch);
        }

        void _Audit(string trigger, IEnumerable<FetchPackage> pkgs)
        {
            // IDs "a" and "b" give the log text "trigger - a-b".
            string oid = string.Join("-", pkgs.Select(pkg => pkg.ObjectId));
            _Log($"{trigger} - {oid}");
        }

        void _StartFetch()
        {
            try
            {
                // If any single package asks for content, every ID in this call is fetched with
                // content.
                var withContent = fPackages.Any(pkg => pkg.WithContent);
                var raid = _ResolveRelations();
                // Relation IDs are not fetched themselves; their resolved target IDs in raid take
                // their place.
                var pkgs = fPackages.Where(pkg => !fHelper.IsRelationId(pkg.ObjectId));
                var oil = _CreateIdInfos(raid, pkgs);
                if (withContent)
                {
                    _FetchWithContent(oil);
                }
                else
                {
                    _FetchObjectInfos(oil);
                }

            }
            catch (Exception e)
            {
                // Any exception ends the fetch here, so the done event is marked as having an
                // invalid cache and the error is recorded for _Notify to publish.
                fContinue.InvalidCache = true;
                _AddError(e);
            }
        }

        #region _FetchWithContent

        IEnumerable<RelationInfo> _ResolveRelations()
        {
            // Picks out the packages whose ObjectId is a relation ID.
            string[] rids = fPackages.Where(
                pkg => fHelper.IsRelationId(pkg.ObjectId)).
                    ToArray().
                    Select(pkg => pkg.ObjectId).
                    ToArray();
            _AuditResolveRelations(rids);
            IList<RelationInfo> raid = fHelper.TargetData(rids);
            // The resolved relations are kept on the FetchDone event so subscribers receive them
            // with the results.
            fContinue.Record(raid);
            return raid;
        }

        void _AuditResolveRelations(IEnumerable<string> rids)
        {
            if(rids.IsEmpty()) return;
            _Progress(_T("ResolveRelations"));
            _Log($"_ResolveRelations - {string.Join("-", rids)}");
        }

        /// <summary>
        /// Creates a collection of object identification information.
        /// </summary>
        List<ObjectIdInfo> _CreateIdInfos(IEnumerable<RelationInfo> relations,
            IEnumerable<FetchPackage> oPkgs
        )
        {
            var idInfos = new List<ObjectIdInfo>();
            // Relation targets go first and are always marked current, while package IDs keep
            // their own IsCurrent flag.
            relations.ForEach(r => idInfos.Add(new ObjectIdInfo(r.TargetId,true)));
            oPkgs.ForEach(
                pkg => idInfos.Add(new ObjectIdInfo(
                    pkg.ObjectId, pkg.IsCurrent))
            );
            return idInfos;
        }

        void _FetchWithContent(List<ObjectIdInfo> idInfos)
        {
            IEnumerable<string> oids = 
                idInfos.Select(info => info.ObjectId).ToArray();
            // IDs already held by the edit cache are added to the result as they are; if none
            // remain, no CMS call is made.
            oids = _SkipEditingItems(oids);
            if (oids.IsEmpty()) return;
            // ローバル設計書の取込でない場合だけ、
            // ビューア・キャッシュをチェックして
            // ビューア・キャッシュのある設計書を除く
            bool libPkg = fPackages.Any(pkg => pkg.FromRemote);
            // libPkg is true if any package is FromRemote, so one remote package turns off the
            // viewer-cache check for the whole call.
            if (!libPkg)
            {
                oids = _SkipViewingItems(oids, idInfos);
                if (oids.IsEmpty()) return;
            }
            bool withDep = fPackages.Any(pkg => pkg.WithDependents);
            _Fetch(oids, true, withDep);
        }

        void _FetchObjectInfos(List<ObjectIdInfo> idInfos)
        {
            string[] oids = 
                idInfos.Select(info => info.ObjectId).ToArray();
            // The property-only path swaps each ID for the ID of its current version before
            // fetching, with no content or relationship profile.
            string[] cids = fHelper.
                CurrentData(oids).
                ToArray().
                Select(datum => datum.CurrentId).
                ToArray();
            _Fetch(cids, false, false);
        }

        /// <summary>
        /// Adds the items already being edited to the fetch result,
        /// then returns the object IDs that are not being edited.
        /// </summary>
        IEnumerable<string> _SkipEditingItems(IEnumerable<string> ids)
        {
            var cache = new QueryEditCache {ObjectIds = ids};
            // Data is read straight after Publish, so only subscribers that fill it during Publish
            // count. If none answers, Data stays the empty array from the constructor and every ID
            // is a miss.
            fPub.Publish(cache);
            IEnumerable<ICmsData> hits = cache.Data;
            // Hits are wrapped as CmsObject and added to FetchDone, so they appear in the result
            // without a CMS request.
            var oa = hits.Select(datum => new CmsObject(datum));
            fContinue.Add(oa);
            _AuditSkipEditingItems(hits);
            ids = cache.Misses;
            return ids;
        }

        void _AuditSkipEditingItems(IEnumerable<ICmsData> data)
        {
            if(data.IsEmpty()) return;
            string name = string.Join("-", data.
                Select(datum => datum.Name));
            _Log($"_SkipEditingItems - {name}");
        }

        /// <summary>
        /// Adds the items already in the viewer to the fetch result,
        /// then returns the object IDs that are not in the viewer.
        /// </summary>
        /// <param name="ids">Item object IDs</param>
        /// <param name="idInfos">Collection of object identification field information</param>
        IEnumerable<string> _SkipViewingItems(
            IEnumerable<string> ids, List<ObjectIdInfo> idInfos)
        {
            // The viewer cache is queried by current ID and stamp, so the IDs returned as misses
            // are current IDs rather than the IDs passed in.
            var tgts = _ResolveCurrentData(ids, idInfos).Select(
                d => new KeyValue(d.CurrentId, d.CurrentStamp)).ToArray();
            var cache = new QueryViewCache {Targets = tgts};
            fPub.Publish(cache);
            IEnumerable<ICmsData> hits = cache.Data;
            var oa = hits.Select(datum => new CmsObject(datum));
            fContinue.Add(oa);
            _AuditSkipViewingItems(hits);
            ids = cache.Misses;
            return ids;
        }

        void _AuditSkipViewingItems(IEnumerable<ICmsData> data)
        {
            if(data.IsEmpty()) return;
            string name = string.Join("-", data.
                Select(datum => datum.Name));
            _Log($"_SkipViewingItems - {name}");
        }

        /// <summary>
        /// If there is only one object, save the object ID for the event.
        /// Since the event has the object ID, 
        /// there is no need to retrieve it from the CMS.
        /// </summary>
        /// <param name="ids">Object IDs</param>
        /// <param name="idInfos">Collection of object identification field information</param>
        /// <returns>Object information determined as appropriate for the current version.</returns>
        IEnumerable<CurrentInfo> _ResolveCurrentData(IEnumerable<string> ids, 
            List<ObjectIdInfo> idInfos)
        {
            var fixedIds = new List<string>();
            var todoIds = new List<string>();
            ids.ForEach(id =>
            {
                if (idInfos.Any(info => 
                    info.ObjectId == id && 
                    !info.IsCurrent))
                {
                    fixedIds.Add(id);
                }
                else
                {
                    todoIds.Add(id);
                }
            });
            _AuditResolveCurrentData(todoIds);
            List<CurrentInfo> raCurrentData = fHelper.
                CurrentData(todoIds).ToList();
            if (raCurrentData.Count == 1)
            {
                raCurrentData.First().ObjectId = todoIds.First();
                fContinue.Record(raCurrentData);
            }
            // Fixed IDs are appended after the looked-up entries, each built with null as its
            // second argument.
            fixedIds.ForEach(id =>
            {
                var info = new CurrentInfo(id, null);
                raCurrentData.Add(info);
            });
            return raCurrentData;
        }

        void _AuditResolveCurrentData(IEnumerable<string> todoIds)
        {
            if(todoIds.IsEmpty()) return;
            _Progress(_T("ResolveCurrentData"));
            _Log($"_ResolveCurrentData - {string.Join("-", todoIds)}");
        }

        void _Fetch(IEnumerable<string> ids, bool withContent, bool withDependents)
        {
            _AuditFetch(ids);
            var idSet = fDfs.CreateIdSet(ids);
            // The relationship profile is used only with dependents and the content profile only
            // with content; the property profile is always used.
            var options = new XD.OperationOptions
            {
                RelationshipProfile = 
                    withDependents ? fDfs.RelationshipProfile : null,
                ContentProfile = withContent ? fDfs.ContentProfile: null,
                PropertyProfile = fDfs.PropertyProfile
            };
            IEnumerable<ICmsData> data = _Get(idSet, options, withContent).
                DataObjects.Select(
                    dob => fDataFactory.CreateDocumentData(dob));
            // The new documents go both to ObjectsChanged and, as CmsObject, to FetchDone.
            fChanged.AddDocs(data);
            var oa = data.Select(datum => new CmsObject(datum));
            fContinue.Add(oa);
        }

        XD.DataPackage _Get(XD.ObjectIdentitySet idSet, 
            XD.OperationOptions options, bool withContent)
        {
            XD.DataPackage pkg = null;
            try
            {
                pkg = fDfs.ObjectService.Get(idSet, options);
            }
            catch (Exception e)
            {
                fLogger.Error(e);
                if(withContent)
                {
                    pkg = fDfs.ObjectService.Get(idSet, options);                    
                }
                else
                {
                    throw;
                }
            }
            return pkg;
        }

        void _AuditFetch(IEnumerable<string> ids)
        {
            if (ids.IsEmpty()) return;
            // fDisplay is filled only when the call has a single package; otherwise the format
            // gets whatever fDisplay already holds, which starts as an empty string.
            _Progress(string.Format(_T("StartFetch"), fDisplay));
            _Log($"_Fetch - {string.Join("-", ids)}");
        }

        #endregion

        void _DoneFetch(Task t)
        {
            // Task errors are added to fFailure before _Notify checks IsActive.
            _Observe(t);
            _Notify();
        }

        void _Initialize(string trigger, IEnumerable<FetchPackage> pkgs)
        {
            fTrigger = trigger;
            fChanged = new ObjectsChanged {Trigger = fTrigger};
            fContinue = new FetchDone {Trigger = fTrigger};
            fFailure = new OperationFailed {Trigger = fTrigger};
            fPackages = pkgs;
            // Display is taken only when there is exactly one package.
            if (fPackages.Count() == 1)
            {
                fDisplay = fPackages.First().Display;   
            }
        }

        void _AddError(Exception ex)
        {
            // The message is cut down by DfTwoLines, and the original exception is kept as the
            // inner exception.
            string msg = ex.Message.DfTwoLines();
            fFailure.Add(new Exception(msg, ex));
        }

        void _Observe(Task t)
        {
            try
            {
                ParallelHelper.ObserveException(t);
            }
            catch (AggregateException e)
            {
                // Only the first inner exception of the AggregateException is recorded.
                fFailure.Add(e.InnerException);
            }
        }

        /// <summary>
        /// Sends the progress message to the dialog box.
        /// </summary>
        /// <param name="msg">Message</param>
        void _Progress(string msg)
        {
            var ev = new MessagePosted {Trigger = fTrigger, Message = msg};
            // _Progress is called from the background task, so publishing is handed to the main
            // thread.
            WpfExtensions.InvokeOnMain(() => fPub.Publish(ev));
        }

        void _Log(string log)
        {
            WpfExtensions.InvokeOnMain(() => fLogger.Debug(log));
        }

        void _Notify()
        {
            // The failure goes out before the other events. FetchDone and ObjectsChanged are
            // published even after a failure, and they may then hold partial results.
            if(fFailure.IsActive)
            {
                fFailure.Log(fLogger);
                fPub.Publish(fFailure);
            }
            fPub.Publish(fContinue).Publish(fChanged);
        }

        string _T(string key)
        {
            // Keys are prefixed, so "StartFetch" looks up "Fetch_StartFetch".
            return fNls["Fetch_" + key];
        }

        readonly IPublisher fPub;
        readonly IXLogger fLogger;
        readonly INls fNls;

        readonly IFactory fDfs;
        readonly IDfsHelper fHelper;
        readonly ICmsDataFactory fDataFactory;

        /// <summary>
        /// These fields are replaced on every Process call and shared by the background task and
        /// the main-thread completion.
        /// </summary>
        string fTrigger;
        IEnumerable<FetchPackage> fPackages;
        ObjectsChanged fChanged;
        FetchDone fContinue;
        OperationFailed fFailure;
        string fDisplay = string.Empty;
    }
}
