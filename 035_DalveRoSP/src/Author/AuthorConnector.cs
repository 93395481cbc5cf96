/*
 * Relays requests published on the pub/sub bus to a connector object, turning each subscribed
 * event into a named method call on it. The constructor subscribes every handler, Start stores the
 * connector that the handlers call, and Stop unsubscribes all handlers and drops the connector, so
 * events that reach the connector must arrive after Start. Two events only cache state, the
 * adapter id and the host location, which later feed the locators built for edit and view
 * requests. Query handlers write the connector's answer back onto the event for the publisher to
 * read.
 */
using System;
using Newtonsoft.Json;
using System.Linq;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Event;

namespace DalveRo.SP.Author
{
    /// <summary>
    /// Event relay to a COM object connector passed in.
    /// </summary>
    internal sealed class AuthorConnector : IAuthorConnector
    {
        #region Private fields

        /// <summary>
        /// Bus supplied by the constructor; every subscription is made on it, and Stop removes all
        /// of them through UnsubscribeAll.
        /// </summary>
        private readonly IPubSub fPubSub;

        /// <summary>
        /// Connector given to Start. It is null before Start and after Stop, and every handler
        /// except the two caching ones calls into it.
        /// </summary>
        private object fConnector;

        /// <summary>
        /// Adapter id from the last AdapterInstanceIdAcquiredEvent. It stays 0 until one arrives
        /// and is sent as adapterState in edit and view locators.
        /// </summary>
        private int fAdapterId;

        /// <summary>
        /// Prefix joined to item paths to form resource ids. It is null until a
        /// SiteLocationAcquiredEvent arrives and is never null afterwards.
        /// </summary>
        private string fHostLocation;

        #endregion

        #region Constructors

        public AuthorConnector(IPubSub pubsub)
        {
            fPubSub = pubsub;

            // Subscribing here makes the handlers live as soon as the object is built, before
            // Start has supplied a connector.
            _SubscribeEvents();
        }
        #endregion

        #region IAuthorConnector interface implementation

        public void Start(object connector)
        {
            fConnector = connector;
        }

        public void Stop()
        {
            // Start does not subscribe again, so after Stop this instance receives no events even
            // if Start is called.
            fPubSub.UnsubscribeAll();

            fConnector = null;
        }

        #endregion

        #region Event handlers

        private void _OnAdapterInstanceIdAcquired(AdapterInstanceIdAcquiredEvent evt)
        {
            fAdapterId = evt.AdapterId;
        }

        private void _OnSiteLocationAcquired(SiteLocationAcquiredEvent evt)
        {
            // A null location is stored as empty, so _ToResourceId then adds no prefix.
            fHostLocation = evt.HostLocation ?? string.Empty;
        }

        private void _OnQueryDocumentsStatusRequested(QueryDocumentsStatusRequestedEvent evt)
        {
            // This is serialized as an object with documentIds and folderId properties, and the
            // folder id passes through EnsureEndSlash first.
            var result = _Invoke("queryDocumentsStatus", new
                                                         {
                                                             documentIds = evt.PartialIds,
                                                             folderId = evt.PartialFolderId.EnsureEndSlash()
                                                         });

            // The publisher learns the answer through the event's ContainUnsavedChanges, which is
            // read from the result's containUnsavedChanges entry.
            evt.ContainUnsavedChanges = result.ReturnBoolean("containUnsavedChanges");
        }

        private void _OnSaveOpenedDocumentsRequested(SaveDocumentsRequestedEvent evt)
        {
            // ResourceIds are sent as they are, serialized to JSON, without the host prefix that
            // edit and view requests add.
            _Invoke("saveOpenedDocuments", evt.ResourceIds);
        }

        private void _OnDiscardOpenedDocumentsRequested(DiscardDocumentsRequestedEvent evt)
        {
            _Invoke("discardOpenedDocuments", evt.ResourceIds);
        }

        private void _OnCloseDocumentsNotCachedRequested(CloseDocumentsNotCachedRequestedEvent evt)
        {
            // This calls with no argument, the same as _Invoke with a null arg.
            fConnector.Invoke("closeDocumentsNotCached");
        }

        private void _OnSaveAndCloseOpenedDocumentsRequested(SaveAndCloseOpenedDocumentsRequestedEvent evt)
        {
            // This uses the adapter id carried by the event, not the cached fAdapterId.
            _Invoke("saveAndCloseOpenedDocuments", new
            {
                adapterState = evt.AdapterId
            });
        }

        private void _OnEditDocumentRequested(EditDocumentRequestedEvent evt)
        {
            _Invoke("editDocFromRepository", _ToResourceLocators(evt.ItemPaths));
        }

        private void _OnViewDocumentRequested(ViewDocumentRequestedEvent evt)
        {
            _Invoke("viewDocFromRepository", _ToResourceLocators(evt.ItemPaths));
        }

        private void _OnAdapterActivationRequested(AdapterActivationRequestedEvent evt)
        {
            // The connector must return a boxed bool; a null or non-bool result makes this cast
            // throw.
            evt.Completed = (bool) _Invoke("activateAdapter");
        }

        private void _OnAdapterDeactivationRequested(AdapterDeactivationRequestedEvent evt)
        {
            evt.Completed = (bool) _Invoke("deactivateAdapter");
        }

        private void _OnQueryDefaultActionRequested(QueryDefaultActionRequestedEvent evt)
        {
            // The result is bound at run time, so it must expose isCancelled and openForEdit
            // members whose values fit the event's properties, or the assignment throws.
            dynamic result = _Invoke("askViewOrEdit");

            evt.IsCancelled = result.isCancelled;
            evt.OpenForEdit = result.openForEdit;
        }
        #endregion

        #region Private methods

        private void _SubscribeEvents()
        {
            fPubSub.Subscribe<AdapterInstanceIdAcquiredEvent>(_OnAdapterInstanceIdAcquired);
            fPubSub.Subscribe<SiteLocationAcquiredEvent>(_OnSiteLocationAcquired);
            fPubSub.Subscribe<QueryDocumentsStatusRequestedEvent>(_OnQueryDocumentsStatusRequested);
            fPubSub.Subscribe<SaveDocumentsRequestedEvent>(_OnSaveOpenedDocumentsRequested);
            fPubSub.Subscribe<DiscardDocumentsRequestedEvent>(_OnDiscardOpenedDocumentsRequested);
            fPubSub.Subscribe<CloseDocumentsNotCachedRequestedEvent>(_OnCloseDocumentsNotCachedRequested);
            fPubSub.Subscribe<SaveAndCloseOpenedDocumentsRequestedEvent>(_OnSaveAndCloseOpenedDocumentsRequested);
            fPubSub.Subscribe<EditDocumentRequestedEvent>(_OnEditDocumentRequested);
            fPubSub.Subscribe<ViewDocumentRequestedEvent>(_OnViewDocumentRequested);
            fPubSub.Subscribe<AdapterActivationRequestedEvent>(_OnAdapterActivationRequested);
            fPubSub.Subscribe<AdapterDeactivationRequestedEvent>(_OnAdapterDeactivationRequested);
            fPubSub.Subscribe<QueryDefaultActionRequestedEvent>(_OnQueryDefaultActionRequested);
        }

        /// <summary>
        /// Invoke a method on the connector passed in.
        /// </summary>
        /// <param name="methodName">Name of the method to invoke on the connector passed in.</param>
        /// <param name="arg">argument to serialize to Json string and pass in</param>
        /// <returns>return value from the invoked method</returns>
        private object _Invoke(string methodName, object arg = null)
        {
            // A null arg calls the method with no arguments at all, rather than passing the JSON
            // text for null.
            if (arg == null)
            {
                return fConnector.Invoke(methodName);
            }

            // Anonymous objects serialize with their property names as JSON keys, so new {
            // adapterState = 3 } becomes {"adapterState":3}.
            var json = JsonConvert.SerializeObject(arg);

            return fConnector.Invoke(methodName, json);
        }

        private string _ToResourceId(string itemPath)
        {
            // This is plain concatenation with no separator: location H/ and path docs/a give
            // H/docs/a, so any slash between them must already be in one of the parts.
            return fHostLocation + itemPath;
        }

        private object _ToResourceLocators(System.Collections.Generic.IEnumerable<string> itemPaths)
        {
            // ToArray evaluates the paths once here, so the ids use fHostLocation as it is at call
            // time.
            var resourceIds = itemPaths.Select(_ToResourceId).ToArray();

            // _Invoke serializes this as {"resourceIds":[...],"adapterState":id}.
            return new
                   {
                       resourceIds,
                       adapterState = fAdapterId
                   };
        }
        #endregion
    }
}
