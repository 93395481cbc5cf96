/*
 * Result of a creation, carrying the user, the container and the created data's first id.
 */
using System.Linq;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Create
{
	public sealed class CreationDone : OperationDone
	{
		public CreationDone(Message src, string chronicleId, ICmsData data) : base(src, chronicleId, data)
		{
		}

		public CmsUser User { get; set; }

		public ICmsObject Container { get; set; }

		/// <summary>
		/// Id of the first DataMap entry, or null when DataMap is empty.
		/// </summary>
		public CmsId ObjectId => DataMap.FirstOrDefault()?.Id;
	}
}
