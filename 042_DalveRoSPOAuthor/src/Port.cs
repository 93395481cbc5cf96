/*
 * Routes pub/sub messages to a dynamically typed author object. Each subscribed message type
 * reaches the _Handle overload for that type, which serializes an anonymous argument to a JSON
 * string and calls a method on the author object, or writes the author's reply back into the
 * message. The adapter id taken from AdapterReady is shared state that most of these requests
 * include. Calls that go through _SafeCall or the InvokeApi handler log exceptions; the other
 * handlers let exceptions from the author object reach the publisher. Dispose purges the pub/sub
 * and then calls Nullify on this instance.
 */
using System;
using System.Linq;
using System.Windows;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Author;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Dnd;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Link;
using DalveRo.SPO.Domain.Revert;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Domain.TaskSet;
using DalveRo.SPO.Domain.View;
using DalveRo.SPO.Domain.WorkSet;
using static System.Windows.MessageBox;

namespace DalveRo.SPO.Author
{
    sealed class Port : IDisposable
    {
        IPubSub fPubSub;
        /// <summary>
        /// The localizer is dynamic, so strings such as SaveDocouments are resolved by member name
        /// at run time.
        /// </summary>
        dynamic fNls;
        IXLogger2 fLogger;
        dynamic fAuthor;
        ISettings fSettings;
        int fAdapterId;

        public Port(IPubSub pubsub, INls nls, IXLogger2 logger, dynamic author, ISettings settings)
        {
            fPubSub = pubsub;
            fNls = nls.Create("Author");
            fLogger = logger;
            fAuthor = author;
            fSettings = settings;

            // Subscription is the constructor's last step, after every field the handlers read has
            // been assigned.
            _Subscribe();
        }

        public void Dispose()
        {
            fPubSub?.Purge();
            this.Nullify();
        }

        void _Subscribe()
        {
            // Each Subscribe call binds the _Handle overload whose parameter matches the generic
            // type argument.
            fPubSub
                .Subscribe<AdapterReady>(_Handle)
                .Subscribe<EditDocs>(_Handle)
                .Subscribe<ViewDocs>(_Handle)
                .Subscribe<FetchDone>(_Handle)
                .Subscribe<CheckinDone>(_Handle)
                .Subscribe<RevertDone>(_Handle)
                .Subscribe<DeleteDone>(_Handle)
                .Subscribe<EditOrView>(_Handle)
                .Subscribe<CloseViewedDoc>(_Handle)
                .Subscribe<PreviewCheckin>(_Handle)
                .Subscribe<StartDrag>(_Handle)
                .Subscribe<EndDrag>(_Handle)
                .Subscribe<ShowTaskman>(_Handle)
                .Subscribe<PurgeWorkSet>(_Handle)
                .Subscribe<DiscardDocs>(_Handle)
                .Subscribe<Domain.Author.InvokeApi>(_Handle);
        }

        /// <summary>
        /// Every later request carries this adapter id; until AdapterReady arrives, zero is sent.
        /// </summary>
        void _Handle(AdapterReady e)
        {
            fAdapterId = e.AdapterId;
        }

        void _Handle(EditDocs cmd)
        {
            // The scope is disposed when the block ends, including the early return for an empty
            // id list.
            using (new OperationGroupScope(fPubSub, cmd))
            {
                // Each id becomes an entry with act true and add false. If ChronicleIds is null,
                // oids is null and that null is what IsEmpty receives.
                var oids = cmd.ChronicleIds?.Select(oid => new { oid, act = true, add = false });
                if (oids.IsEmpty())
                {
                    return;
                }
                // For example, with adapter id 3 and two ids, the argument holds adapterId 3 and
                // two oid entries.
                var arg = new { adapterId = fAdapterId, oids };
                fAuthor.editDocFromRepository(Json.ToString(arg));
            }
        }

        void _Handle(ViewDocs cmd)
        {
            // Unlike EditDocs, this scope also receives the command's IdPathMap.
            using (new OperationGroupScope(fPubSub, cmd.IdPathMap, cmd))
            {
                var oids = cmd.ChronicleIds?.Select(oid => new { oid, act = true, add = false });
                if (oids.IsEmpty())
                {
                    return;
                }
                var arg = new { adapterId = fAdapterId, oids };
                fAuthor.viewDocFromRepository(Json.ToString(arg));
            }
        }

        void _Handle(EditOrView cmd)
        {
            // A cancelled prompt leaves IsEditable null, so the publisher can tell a cancel apart
            // from a choice to view, which gives false.
            var res = fAuthor.askViewOrEdit(string.Empty);
            if (res.isCancelled)
            {
                cmd.IsEditable = null;
            }
            else
            {
                cmd.IsEditable = res.openForEdit;
            }
        }

        void _Handle(CloseViewedDoc e)
        {
            // The property named oid carries the whole ChronicleIds collection, not a single id.
            var arg = new { adapterId = fAdapterId, oid = e.ChronicleIds };
            _SafeCall(() => fAuthor.closeViewedDocuments(Json.ToString(arg)));
        }

        void _Handle(PreviewCheckin cmd)
        {
            // The same serialized id list is used for the unsaved-document check and for the save.
            var arg = Json.ToString(new { oids = cmd.ChronicleIds });
            var unsaved = fAuthor.findUnsavedDocuments(arg);
            if (!unsaved)
            {
                return;
            }
            string previews = (string)fAuthor.caption(string.Empty);
            // Because the localized text is dynamic, this Show call is bound at run time and rst
            // is dynamic, so its type is checked before the cast. Yes saves the documents, No
            // continues without saving, and Cancel marks the command cancelled.
            var rst = Show(fNls.SaveDocouments, previews, MessageBoxButton.YesNoCancel);
            if (rst is MessageBoxResult)
            {
                switch ((MessageBoxResult)rst)
                {
                    case MessageBoxResult.Yes:
                        fAuthor.saveOpenedDocuments(arg);
                        break;
                    case MessageBoxResult.Cancel:
                        cmd.Cancelled = true;
                        break;
                }
            }
        }

        void _Handle(FetchDone e)
        {
            // Viewed documents are replaced only after a fetch made for editing.
            if (!e.IsEditing)
            {
                return;
            }
            // Each path map entry is sent as a pair of its Key and Value.
            var arg = new { adapterId = fAdapterId, oids = e.PathMap.Select(doc => new { doc.Key, doc.Value }).ToArray() };
            fAuthor.replaceViewedDocuments(Json.ToString(arg));
        }

        void _Handle(CheckinDone e)
        {
            fAuthor.closeDocumentsNotCached(string.Empty);
        }

        void _Handle(RevertDone e)
        {
            fAuthor.closeDocumentsNotCached(string.Empty);
        }

        void _Handle(DeleteDone e)
        {
            fAuthor.closeDocumentsNotCached(string.Empty);
        }

        void _Handle(StartDrag e)
        {
            // A site carried by the message is used first; otherwise the site is queried by entry
            // id, and without a site no drag is started.
            var site = e.Site ?? _QuerySite(e, e.EntryId);
            if (site == null)
            {
                return;
            }
            var encoder = fSettings.LinkEncoder;
            // Links count as internalized for every reference mode except Url (links to the library).
            var internalized = (fSettings.ReferenceMode != ReferenceMode.Url);
            e.Packages.ForEach(pkg =>
            {
                // Every package's link value is built from its server-relative URL and the
                // resolved site before the packages are serialized.
                pkg.LinkValue = encoder.ToLinkValue(pkg.ServerRelativeUrl, site);
                pkg.Internalized = internalized;
            });
            var arg = new { adapterId = fAdapterId, site = site.SiteUrl, packages = e.Packages };
            fAuthor.startDrag(Json.ToString(arg));
        }

        void _Handle(EndDrag e)
        {
            fAuthor.endDrag(string.Empty);
        }

        void _Handle(ShowTaskman e)
        {
            fAuthor.showTaskman(string.Empty);
        }

        void _Handle(PurgeWorkSet e)
        {
            var arg = new { adapterId = fAdapterId };
            _SafeCall(() => fAuthor.saveAndCloseOpenedDocuments(Json.ToString(arg)));
        }

        void _Handle(DiscardDocs e)
        {
            var arg = new { adapterId = fAdapterId, paths = e.FilePaths };
            _SafeCall(() => fAuthor.discardOpenedDocumentsByPath(Json.ToString(arg)));
        }

        void _Handle(InvokeApi e)
        {
            // An exception from the author call or from parsing its result is logged, and in that
            // case e.Result is not set.
            try
            {
                _Invoke(e);
            }
            catch (Exception ex)
            {
                fLogger.Error(ex);
            }
        }

        void _SafeCall(Action action)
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

        CmsSite _QuerySite(Message src, string eid)
        {
            var query = new QuerySite(src, eid);
            // Site is read as soon as Publish returns, so it reflects only what a subscriber set
            // on the query while handling the publish.
            fPubSub.Publish(query);
            return query.Site;
        }

        void _Invoke(InvokeApi e)
        {
            var result = fAuthor.invokeApi(Json.ToString(e.Data));
            // Only the "checkin" key parses the result into ApiCheckinResult; for any other key
            // e.Result is left as it was.
            switch (e.Key)
            {
                case "checkin":
                    e.Result = Json.ToObject<ApiCheckinResult>(result);
                    break;
            }
        }
    }
}
