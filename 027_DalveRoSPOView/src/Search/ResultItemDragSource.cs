using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Dnd;
using DalveRo.SPO.Domain.Edit;

namespace DalveRo.SPO.View.Search
{
    /// <summary>
    /// Drags result rows into the editor: the same packages as the object tree's drag source, sent
    /// under the search's session instead of a work-set entry.
    /// </summary>
    internal sealed class ResultItemDragSource : IPurgeable
    {
        private Kit.Events.IPublisher fPublisher;

        public ResultItemDragSource(Kit.Events.IPublisher publisher)
        {
            fPublisher = publisher;
        }

        public void Purge()
        {
            this.Nullify();
        }

        /// <summary>
        /// Only documents can be dragged; a list drags when every row in it is one.
        /// </summary>
        public bool CanDrag(object data)
        {
            if (data is IList list)
            {
                return list.Count > 0 && list.OfType<ResultItem>().Count() == list.Count && list.Cast<ResultItem>().All(item => item.IsDocument);
            }
            return (data as ResultItem)?.IsDocument ?? false;
        }

        public object StartDrag(ISession session, object data)
        {
            var items = data is IList list ? list.OfType<ResultItem>().ToList() : new List<ResultItem>();
            if (data is ResultItem one) { items.Add(one); }

            if (!items.IsEmpty())
            {
                var eids = items.Where(item => !item.IsEditable).Select(item => item.ChronicleId).ToArray();
                fPublisher.Publish(new DeleteEditEntries(eids));

                var packages = items.Select(item => new DragPackage {
                    ChronicleId       = item.ChronicleId,
                    ServerRelativeUrl = item.ServerRelativeUrl,
                    ReadOnly          = item.IsReadOnly,
                    Format            = item.Format,
                    MetaLock          = item.Object.Lock == Kit.Cms.CmsLock.MetaLock
                }).ToArray();

                fPublisher.Publish(new StartDrag(session, packages));
            }
            return string.Empty;
        }

        public void EndDrag()
        {
            fPublisher.Publish(new EndDrag());
        }
    }
}
