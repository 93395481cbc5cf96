/*
 * Pending creation event holding the created object; Id reads through Object, so Object must be
 * set before Id is read.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events
{
	public sealed class CreateDone : PendingEvent
	{
		public ICmsObject Object { get; set; }

		public CmsId Id
		{
			get { return Object.Id; }
		}
	}
}
