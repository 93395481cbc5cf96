/*
 * Checks a set of packages into SharePoint in parallel and then reports the outcome on the main
 * thread. Each package gets its own client context: the local edited file is uploaded if it
 * exists, the file is checked in, and it is checked out again when the package asks to keep its
 * lock. Worker threads share results through concurrent bags: ids of released files, ids of files
 * whose lock was kept, and the file data collected. When every package has finished, _DoneCheckin
 * updates the edit cache, publishes the collected objects and publishes a completion message
 * carrying any errors.
 */
namespace DalveRo.SPO.Command
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    using DalveRo.Kit.Events;
    using DalveRo.Kit.Async;
    using DalveRo.Kit.Extensions;
    using DalveRo.SPO.App;
    using DalveRo.SPO.App.Checkin;
    using DalveRo.SPO.Domain;
    using DalveRo.SPO.Domain.Checkin;
    using DalveRo.SPO.Domain.Connect;
    using DalveRo.SPO.Domain.Cms;
    using DalveRo.SPO.Domain.Fetch;
    using DalveRo.SPO.Domain.Messages;
    using DalveRo.SPO.SharePoint;

    using Microsoft.SharePoint.Client;
    using SPFile = Microsoft.SharePoint.Client.File;

    /// <summary>
    /// Checkin
    /// </summary>
    internal sealed class Checkin : OperationBase, ICheckin, Kit.IPurgeable
    {

        // ............ Fields ....................

        private ConcurrentBag<string> fChronicleIds = new ConcurrentBag<string>();
        /// <summary>
        /// Ids of packages checked out again after check-in; _Checkin adds released ids to
        /// fChronicleIds instead, so a successful id lands in only one of the two.
        /// </summary>
        private ConcurrentBag<string> fRetainedIds = new ConcurrentBag<string>();
        /// <summary>
        /// All collected file data, whether released or retained; fRetainedMap holds the retained
        /// subset, the same instances.
        /// </summary>
        private ConcurrentBag<ICmsData> fDataMap = new ConcurrentBag<ICmsData>();
        private ConcurrentBag<ICmsData> fRetainedMap = new ConcurrentBag<ICmsData>();

        private ICmsCache fCache;
        /// <summary>
        /// Localized format strings, read as members and resolved at run time.
        /// </summary>
        private dynamic fNls;


        // ........... References ....................

        private Message fMessage;
        private ISession fSession;


        // .................. Constructor ....................

        public Checkin(IOperationServices services, ICmsCache cache) : base(services)
        {
            (fCache, fNls) = (cache, L10N.Create(nameof(Checkin)));
        }


        // ..................... Public ......................

        public void StartProcess(Message src, IEnumerable<CheckinPackage> pkgs, ISession session)
        {
            (fMessage, fSession) = (src, session);

            // These two fields are set before the parallel run starts, so the continuation can
            // read them.
            Domain.Parallel
                .Execute(pkgs, session, (pkg, sess) => _Checkin((CheckinPackage)pkg, sess))
                .ContinueOnMainThread(_DoneCheckin);
        }


        // ........................ Private .........................

        private void _Checkin(CheckinPackage pkg, ISession session)
        {
            try
            {
                // Each package gets its own context because packages run concurrently.
                using (var spCtx = SpService.CreateContext(session))
                {
                    var file = _CreateSPFile(pkg, spCtx);
                    _Upload(pkg, spCtx, file, session.IsOnline);
                    _Checkin(pkg, spCtx, file);

                    if (pkg.RetainLock)         _Checkout(pkg, spCtx, file);
                }
            }
            catch (Exception xx)
            {
                // A failed package is reported and skipped. The other packages still run.
                _Notify(xx);

                // _CollectData is passed as the callback, so any file data fetched here still
                // reaches fDataMap, but the id is not added to either id bag.
                _FetchFileData(pkg, session, new Action<SPFile>(@file => _CollectData(@file)), fNls);
            }
        }

        private void _Upload(CheckinPackage pkg, ClientContext spCtx, SPFile file, bool online)
        {
            // With no local edit file nothing is uploaded, but check-in still proceeds.
            if (!System.IO.File.Exists(pkg.EditFilePath))     return;

            string toUrl = pkg.ServerRelativeUrl;
            // Online, the file's server URL is loaded and used as the upload target. Otherwise the
            // package's stored URL is used.
            if (online)
            {
                spCtx.Load(file, f => f.ServerRelativeUrl);
                    spCtx.ExecuteQuery();
                toUrl = file.ServerRelativeUrl;
            }
            else
                spCtx.ExecuteQuery();

            _Notify(string.Format(fNls.Upload, pkg.Name));

            pkg.EditFilePath.UploadTo(toUrl, spCtx);
        }

        private void _Checkin(CheckinPackage pkg, ClientContext spCtx, SPFile file)
        {
            _Notify(string.Format(fNls.CheckinObject, pkg.Name));

            spCtx.Load(file, f => f.CheckOutType);
                spCtx.ExecuteQuery();

            // Check-in is sent only when the file is currently checked out.
            if (file.CheckOutType != CheckOutType.None)
            {
                var checkinType = _GetCheckinType(pkg);

                file.CheckIn(pkg.Comment, checkinType);
            }

            // Attributes are loaded here only for released files. Retained files are loaded again
            // after checkout in _Checkout.
            if (!pkg.RetainLock)
                spCtx.Load(file, SP.FileAtts);

            // One round trip sends the check-in and any attribute load together.
            spCtx.ExecuteQuery();

            if (!pkg.RetainLock)
            {
                fChronicleIds.Add(pkg.ChronicleId);

                _CollectData(@file);
            }
        }

        private static CheckinType _GetCheckinType(CheckinPackage pkg)
        {
            // Modes not listed below fall back to a minor check-in. For example, Major gives
            // MajorCheckIn.
            var type = CheckinType.MinorCheckIn;
            switch (pkg.VersionMode)
            {
                // Current overwrites the current version instead of adding a new one.
                case Kit.Cms.CmsVersionMode.Current:    type = CheckinType.OverwriteCheckIn;break;
                case Kit.Cms.CmsVersionMode.Minor:      type = CheckinType.MinorCheckIn;    break;
                case Kit.Cms.CmsVersionMode.Major:      type = CheckinType.MajorCheckIn;    break;
            }
            return type;
        }

        private void _Checkout(CheckinPackage pkg, ClientContext spCtx, SPFile file)
        {
            _Notify(string.Format(fNls.CheckoutObject, pkg.Name));

            file.CheckOut();

            spCtx.LoadAndExecute(file);

            // Passing true also records the data in fRetainedMap, so the cache keeps this file as
            // being edited.
            _CollectData(@file, true);

            fRetainedIds.Add(pkg.ChronicleId);
        }

        private void _CollectData(SPFile file, bool retained = false)
        {
            var env = _CreateData(file);
            fDataMap.Add(env);

            if (retained)   fRetainedMap.Add(env);
        }

        private void _DoneCheckin(Task t)
        {
            // Errors are checked first, and the cache, publish and done steps run after.
            _CheckError(t);

            _RemoveCache();

            _UpdateObjects();

            _NotifyDone();
        }

        private void _RemoveCache()
        {
            _Notify(fNls.RemoveCache);

            // Released files leave the edit cache, while retained ones are refreshed with their
            // new data.
            fCache.RemoveEdit(fChronicleIds);
            fCache.UpdateEdit(fRetainedMap);
        }

        private void _UpdateObjects()
        {
            _Notify(string.Format(fNls.UpdateObjects));

            // Nothing is published when no file data was collected, for example when every package
            // failed and nothing was fetched.
            if (!EnumerableExtensions.IsEmpty(fDataMap))
                PubSub.Publish(new ObjectsFetched(fMessage, fDataMap.ToArray(), fSession.User));
        }

        /// <summary>
        /// The completion message carries both id sets and the errors released by _ReleaseErrors.
        /// </summary>
        private void _NotifyDone() => PubSub.Publish(new CheckinDone(fMessage, fChronicleIds, fRetainedIds) { Errors = _ReleaseErrors() }); 
    }
}
