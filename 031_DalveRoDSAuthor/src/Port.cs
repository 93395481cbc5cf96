/*
 * Forwards pub/sub messages to a dynamic author object. The constructor subscribes one handler per
 * message type, and each handler turns its message into a JSON string argument, or an empty
 * string, for a call on that object. The adapter id taken from AdapterReady is shared state that
 * most of those arguments carry. Edit and view requests are wrapped in start and stop
 * operation-group events, and some handlers write results back onto the command object for the
 * publisher to read. Dispose purges the pub/sub and clears every held reference.
 */
using System;
using System.Linq;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Author
{
    sealed class Port: IDisposable
    {
        IPubSub fPubSub;
        INls    fNls;
        IXLogger fLogger;
        /// <summary>
        /// Calls on this object are bound at runtime, so a wrong member name or argument shape
        /// surfaces only as an exception when the handler runs.
        /// </summary>
        dynamic fAuthor;
        /// <summary>
        /// Stays 0 until an AdapterReady event arrives, so any request handled before that sends
        /// adapterId 0 to the editor.
        /// </summary>
        int     fAdapterId;

        public Port(IPubSub pubsub, INls nls, IXLogger logger, dynamic author)
        {
            fPubSub = pubsub;
            fNls = nls;
            fLogger = logger;
            fAuthor = author;

            // Subscribing comes last, so every field is already assigned when the first handler
            // can be invoked.
            _Subscribe();
        }

        public void Dispose()
        {
            // The null check makes a repeated Dispose skip the purge instead of calling it on
            // null.
            if( fPubSub!=null )
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            fNls = null;
            fLogger = null;
            fAuthor = null;
        }

        void _Handle(AdapterReady e)
        {
            // Each AdapterReady overwrites the id, so the most recent adapter is the one stamped
            // into later requests.
            fAdapterId = e.AdapterId;
        }
        void _Handle(RequestCreateDoc cmd)
        {
            // The folder is announced before the author is asked to create a document, so
            // subscribers see CreateDocReady first.
            fPubSub.Publish(new CreateDocReady(cmd.Folder));
            fAuthor.newFromRepository(string.Empty);

        }
        void _Handle(EditDoc cmd)
        {
            try
            {
                // The finally block pairs every StartOperationGroup with a StopOperationGroup,
                // even when the author call throws, and the exception still propagates to the
                // publisher.
                fPubSub.Publish(new StartOperationGroup());
                var pkgs = from pkg in cmd.Packages
                           select new {
                                docId = pkg.ObjectId,
                                bForLatest = pkg.IsCurrent
                           };
                var arg = new { adapterId = fAdapterId, packages = pkgs };

                fAuthor.editDocFromRepository(Json.ToString(arg));
            }
            finally {
                fPubSub.Publish(new StopOperationGroup());
            }
        }
        void _Handle(ViewDoc cmd)
        {
            try
            {
                fPubSub.Publish(new StartOperationGroup());
                var pkgs = from pkg in cmd.Packages
                           select new {
                               docId = pkg.ObjectId,
                               bForLatest = pkg.IsCurrent,
                               bWithDependents = pkg.WithDependents
                           };
                var arg = new { adapterId = fAdapterId, packages=pkgs };

                fAuthor.viewDocFromRepository( Json.ToString(arg) );
            }
            finally
            {
                fPubSub.Publish(new StopOperationGroup());
            }
        }
        void _Handle(EditOrView cmd)
        {
            // The result is a tri-state on the command: null means the user cancelled, true means
            // open for edit, and false means open for view.
            dynamic iEdit = fAuthor.askViewOrEdit(string.Empty);
            if( iEdit.isCancelled )
            {
                cmd.IsEditable = null;
                return;
            }
            cmd.IsEditable = iEdit.openForEdit;
        }
        void _Handle(PreviewCheckin  cmd)
        {
            var arg = Json.ToString(new { ids = cmd.ObjectIds });
            dynamic unsavedDocs = fAuthor.findUnsavedDocuments(arg);
            // The negation is evaluated at runtime on whatever the author returned; a falsy result
            // means nothing is unsaved, so no prompt appears and check-in continues.
            if( !unsavedDocs )
            {
                return;
            }
            string sMsg = fNls["Checkin_SaveDocouments"];
            string sTitle = (string)fAuthor.caption(string.Empty);
            // User check
            var r = System.Windows.MessageBox.Show(sMsg, sTitle, System.Windows.MessageBoxButton.YesNoCancel);
            // Yes saves the listed documents, Cancel stops the check-in, and No falls through, so
            // check-in proceeds with the documents left unsaved.
            switch(r)
            {
                case System.Windows.MessageBoxResult.Yes:
                    fAuthor.saveOpenedDocuments(arg);
                    break;
                case System.Windows.MessageBoxResult.Cancel:
                    cmd.Cancelled = true;
                    break;
            }
        }
        void _Handle(IPendingEvent e)
        {
            // One subscription receives every pending event, and the runtime type selects the
            // action; pending events of any other type are ignored.
            if( e is CheckoutDone )
            {
                var evt = (e as CheckoutDone);
                var docs = evt.Docs;
                // ToArray materialises the document list before serialisation, so the query runs
                // once at this point.
                var arg = Json.ToString(new {
                        adapterId = fAdapterId,
                        packages = (from doc in docs select new {objectId = doc.ObjectId, localPath = doc.FilePath}).ToArray()
                });
                fAuthor.replaceViewedDocuments(arg);
            }
            else if(e is CheckinDone || e is CancelCheckoutDone ) {
                fAuthor.closeDocumentsNotCached(string.Empty);
            }
        }

        void _Handle(StartDrag cmd)
        {
            var arg = new {
                    adapterId = fAdapterId,
                    objectId = cmd.ObjectId,
                    readonly1 = cmd.ReadOnly,
                    format = cmd.Format,
                    isVdm = cmd.IsVdm
                };

            fAuthor.startDrag(Json.ToString(arg));
        }
        void _Handle(EndDrag cmd)
        {
            fAuthor.endDrag(string.Empty);
        }
        void _Handle(ShowTaskman cmd)
        {
            fAuthor.showTaskman(string.Empty);
        }
        void _Handle(CloseViewedDoc e)
        {
            var arg = new {
                adapterId = fAdapterId,
                objectIds = e.ObjectIds
            };
            // Unlike edit and view, a failure here is logged and swallowed, so the publisher never
            // sees it.
            _SafeCall( ()=>fAuthor.closeViewedDocuments(Json.ToString(arg)) );
        }
        void _Handle(ResetApp cmd)
        {
            var arg = new {adapterId = fAdapterId};
            _SafeCall( ()=>fAuthor.saveAndCloseOpenedDocuments(Json.ToString(arg)) );
        }
        void _Subscribe()
        {
            fPubSub.Subscribe<AdapterReady>(_Handle)
                    .Subscribe<EditDoc>(_Handle)
                    .Subscribe<ViewDoc>(_Handle)
                    .Subscribe<EditOrView>(_Handle)
                    .Subscribe<PreviewCheckin>(_Handle)
                    .Subscribe<RequestCreateDoc>(_Handle)
                    .Subscribe<IPendingEvent>(_Handle)
                    .Subscribe<StartDrag>(_Handle)
                    .Subscribe<EndDrag>(_Handle)
                    .Subscribe<ShowTaskman>(_Handle)
                    .Subscribe<CloseViewedDoc>(_Handle)
                    .Subscribe<ResetApp>(_Handle)
                    ;
        }
        /// <summary>
        /// Catches any exception from the action and hands it to the logger instead of rethrowing.
        /// </summary>
        void _SafeCall(Action action)
        {
            try
            {
                action();
            }
            catch(Exception e)
            {
                fLogger.Error(e);
            }
        }
    }
}
