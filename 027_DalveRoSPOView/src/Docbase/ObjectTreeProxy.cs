/*
 * Turns tree requests into messages on the publisher, each stamped with this proxy's own fId as
 * OriginalSource. IsSenderOf can then recognize messages that came from this proxy.
 * NotifyItemSelected publishes a ContextChanged carrying the selected item. Purge drops the
 * publisher and images, so no publish method may be called afterwards.
 */
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.View.Docbase.Messages;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectTreeProxy : IPurgeable
    {
        /// <summary>
        /// Computed once per instance from the name by the Id extension. It is the source of every
        /// message this proxy publishes.
        /// </summary>
        private readonly string fId = "ObjectTreeProxy".Id();
        private IPublisher fPublisher;

        public ObjectTreeProxy(IPublisher publisher, ObjectImages images)
        {
            fPublisher = publisher;
            Images = images;
        }
        public void Purge()
        {
            fPublisher = null;
            Images = null;
        }
        public ObjectImages Images { get; private set; }
        public bool ContainerOnlyChildren { get; set; }

        public bool IsSenderOf(Message m)
        {
            return m.OriginalSource == fId;
        }
        public void FetchWeb(FetchArgs args)
        {
            fPublisher.Publish(new FetchWeb(fId, args));
        }
        public void FetchList(FetchArgs args)
        {
        }
        public void FetchDocumentLibrary(FetchArgs args)
        {
            fPublisher.Publish(new FetchDocumentLibrary(fId, args));
        }
        public void FetchFolder(FetchArgs args)
        {
            fPublisher.Publish(new FetchFolder(fId, args));
        }
        public void FetchDocumentSet(FetchArgs args)
        {
            fPublisher.Publish(new FetchFolder(fId, args));
        }
        public void FetchFile(FetchArgs args)
        {
            fPublisher.Publish(new FetchFile(fId, args));
        }
        public void NotifyItemSelected(IObjectItem item)
        {
            fPublisher.Publish(new ContextChanged(fId, item));
        }
    }
}
