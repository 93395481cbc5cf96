/*
 * Message carrying new common and list field sets for one list id, matching the inputs of
 * FieldDepot.Update.
 */
using System.Collections.Generic;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Fields
{
	public sealed class QueryFieldsUpdated : Message
	{
		public QueryFieldsUpdated(IEnumerable<QueryField> commonFields, string listId, IEnumerable<QueryField> listFields)
		{
			CommonFields = commonFields;
			ListId = listId;
			ListFields = listFields;
		}

		public IEnumerable<QueryField> CommonFields { get; }

		public IEnumerable<QueryField> ListFields { get; }

		public string ListId { get; }

		/// <summary>
		/// Empty field sets still pass, since only null sequences and a missing list id fail.
		/// </summary>
		public bool IsValid => CommonFields != null && ListFields != null && ListId.HasValue();
	}
}
