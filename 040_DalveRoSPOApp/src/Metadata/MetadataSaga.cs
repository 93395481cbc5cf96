/*
 * Runs a properties dialog for one content object. StartWith gets a connected session, stores the
 * command, object and session, sets up and shows the view, and publishes requests for list fields,
 * view settings and properties. The replies come back as pub/sub events, which the constructor
 * subscribes to. Fetched properties are shown read-only or editable depending on the object's
 * lock. Lookup, user and term-set requests from the view are forwarded with the stored session.
 * Update requests go to the metadata service, and a successful result is committed and shown again
 * in the edit view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Kit;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.Metadata
{
    internal sealed class MetadataSaga : Saga
    {
        private IMetadataView fView;
        private IMetadata fMetadata;
        private ISession fSession;
        private ICmsObject fObject;
        private dynamic fNls;

        public MetadataSaga(IServices services, IMetadataView view, IMetadata metadata, INls nls) : base(services)
        {
            (fView, fMetadata, fNls) = (view, metadata, nls.Create("Metadata"));
            // Handlers are registered at construction, so they are already in place when StartWith
            // publishes its fetch requests.
            _Subscribe();
        }

        protected override void _Dispose(bool disposing)
        {
            fView?.Purge();
            fMetadata?.Purge();
            base._Dispose(disposing);
        }

        public void StartWith(ShowProperties cmd)
        {
            var session = _RequestSession(cmd.Session, cmd);
            // A missing or disconnected session leaves the command, object and session unset, and
            // the view is never displayed.
            if (session?.IsConnected ?? false)
            {
                Command = cmd;
                fObject = cmd.Object;
                fSession = session;

                // The localized title is overwritten by its formatted result, so a "{0}"
                // placeholder in the label becomes the command's name.
                fNls.lblTitle = String.Format(fNls.lblTitle, cmd.Name);
                fView.Initialize(cmd.Object, cmd.Input, _Close);
                _FetchData(cmd.Object);
                fView.Display();
            }
        }

        private void _Subscribe()
        {
            PubSub.Subscribe<ListFieldsFetched>(_Handle)
                .Subscribe<ViewPropsDataFetched>(_Handle)
                .Subscribe<PropertiesFetched>(_Handle)
                .Subscribe<RequestLookupItems>(_Handle)
                .Subscribe<RequestUsers>(_Handle)
                .Subscribe<RequestTermSet>(_Handle)
                .Subscribe<UpdateProperties>(_Handle)
                .Subscribe<PropertiesUpdated>(_Handle)
                .Subscribe<MessagePosted>(_Handle);
        }

        /// <summary>
        /// The view receives the three-argument _View overload as a callback along with the list id
        /// and its fields.
        /// </summary>
        private void _Handle(ListFieldsFetched e) => fView.Initialize(e.ListId, e.Fields, _View);

        private void _Handle(ViewPropsDataFetched e) => fView.Initialize(e.CommonFields, e.ListFields);

        private void _Handle(PropertiesFetched e)
        {
            if (e.HasErrors)
            {
                _Handle(e, fView, fNls);
                return;
            }

            _View(e.Properties, e.ViewFieldNames);
        }

        private void _Handle(RequestLookupItems e) => PubSub.Publish(new FetchLookupItems(e, e.Property, fSession));

        private void _Handle(RequestUsers e) => PubSub.Publish(new FetchUsers(e, e.Property, fSession));

        private void _Handle(RequestTermSet e) => PubSub.Publish(new FetchTermSet(e, e.Property, fSession) { UseCache = e.UseCache });

        private void _Handle(MessagePosted e) => fView.UpdateProgress(e.Message, e.Type);

        /// <summary>
        /// This relies on fObject and fSession stored by a successful StartWith.
        /// </summary>
        private void _Handle(UpdateProperties e) => fMetadata.StartProcess(e, fObject, e.ContentType, 
            e.Properties, fSession);

        private void _Handle(PropertiesUpdated e)
        {
            if (e.HasErrors)
            {
                _Handle(e, fView, fNls);
                return;
            }

            // The returned property set is committed before it goes back to the edit view.
            var props = e.Properties;
            props.Commit();
            fView.Edit(props, _Close);
        }

        private void _FetchData(ICmsObject obj)
        {
            PubSub.Publish(new FetchListFields(Command, obj.WebRelativeUrl, obj.ListId, fSession))
                .Publish(new FetchViewPropsData(Command, obj.ListId))
                .Publish(new FetchProperties(Command, obj, fSession));
        }

        private void _View(IPropertySet props, IEnumerable<String> viewFieldNames)
        {
            // A checked lock passes null in place of the edit callback, so the view is given no
            // way to start editing.
            if (fObject.Lock == Kit.Cms.CmsLock.Checked)
            {
                fView.View(props, viewFieldNames, _Select, null, _Close);
                return;
            }

            fView.View(props, viewFieldNames, _Select, _Edit, _Close);
        }

        private void _Select() => fView.Select();

        private void _View(String listId, IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields)
        {
            // A null list id clears the view's field selection and publishes nothing.
            if (listId == null)
            {
                fView.View(null);
                return;
            }
            PubSub.Publish(new ViewPropsDataUpdated(Command, listId, commonFields, listFields));
            // Field names are common fields first, then list fields. For example, common [Title]
            // and list [Status] give [Title, Status].
            var viewFieldNames = commonFields.Select(f => f.InternalName)
                .Concat(listFields.Select(f => f.InternalName)).ToArray();
            fView.View(viewFieldNames);
        }

        private void _Edit(IPropertySet props) => fView.Edit(props, _Close);

        private void _Close() => fView.Close();
    }
}
