/*
 * Decides whether selected object items may be dragged and announces each drag through the
 * publisher. A drag is allowed only when every selected item is a document. Starting a drag first
 * asks for the edit entries of non-editable items to be deleted, then publishes StartDrag with one
 * package per item. EndDrag publishes the matching end message.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Dnd;
using DalveRo.SPO.Domain.Edit;

namespace DalveRo.SPO.View.Docbase
{
	internal sealed class ObjectItemDragSource : IPurgeable
	{
		public bool   IsEnabled { get; set; } = true;

		public ObjectItemDragSource(Kit.Events.IPublisher publisher)
		{
			fPublisher = publisher;
		}

		public void Purge()
		{
			this.Nullify();
		}

		public bool CanDrag(object data)
		{
			if (! IsEnabled)
			{
				return false;
			}

			if (data is IList list)
			{
				// Cast throws if any element is not an ObjectItem, and an empty list passes
				// because All is true when there are no items.
				return list.Cast<ObjectItem>().ToArray().All(item => item.IsDocument);
			}
			else if (data is ObjectItem item)
			{
				return item.IsDocument;
			}

			return false;
		}

		public object StartDrag(string eid, object data)
		{
			var items = new List<ObjectItem>();
			if (data is IList list)
			{
				items = list.Cast<ObjectItem>().ToList();
			}
			else if (data is ObjectItem item)
			{
				items.Add(item);
			}

			_StartDrag(eid, items);

			// The return value is always empty; the drag itself is carried by the published
			// messages.
			return string.Empty;
		}

		public void EndDrag()
		{
			fPublisher.Publish(new EndDrag());
		}

		private void _StartDrag(string eid, IEnumerable<ObjectItem> items)
		{
			// With no items nothing is published, not even the delete request.
			if (! items.IsEmpty())
			{
				var eids = items.Where(item => ! item.IsEditable).Select(item => item.ChronicleId).ToArray();
				fPublisher.Publish(new DeleteEditEntries(eids));

				var packages = items.Select(item => new DragPackage() {
					ChronicleId       = item.ChronicleId,
					ServerRelativeUrl = item.ServerRelativeUrl,
					ReadOnly          = item.IsReadOnly,
					Format            = item.Format,
					MetaLock          = item.Lock == Kit.Cms.CmsLock.MetaLock
				}).ToArray();

				fPublisher.Publish(new StartDrag(eid, packages));
			}
		}

		Kit.Events.IPublisher  fPublisher;
	}
}
