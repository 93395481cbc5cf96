/*
 * A list of query fields bound to a list id, or common when that id is empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Fields
{
	public class FieldGroup
	{
		[XmlArray(ElementName = "Fields")]
		[XmlArrayItem("Field", typeof(QueryField))]
		public readonly List<QueryField> Fields = new List<QueryField>();

		public FieldGroup()
		{
		}

		public FieldGroup(string listId, IEnumerable<QueryField> fields)
		{
			ListId = listId;

			// A null field list leaves the group empty instead of passing null to ReplaceRange.
			if (fields == null)
			{
				Fields.Clear();
				return;
			}

			Fields.ReplaceRange(fields);
		}

		[XmlElement(ElementName = "ListId")]
		public string ListId { get; set; }

		/// <summary>
		/// Any value that HasValue rejects marks the group as common, so FieldDepot treats it as
		/// the shared group.
		/// </summary>
		public bool IsCommon => !ListId.HasValue();

		public void Update(IEnumerable<QueryField> fields)
		{
			Fields.ReplaceRange(fields);
		}
	}
}
