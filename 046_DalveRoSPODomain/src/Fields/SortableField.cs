/*
 * A query field with a sort direction that is written as an XML attribute.
 */
using System.Xml.Serialization;

namespace DalveRo.SPO.Domain.Fields
{
	[XmlRoot(ElementName = "Field")]
	public sealed class SortableField : QueryField, ISortableField
	{
		[XmlAttribute(AttributeName = "Ascending")]
		public bool IsAscending { get; set; } = true;

		public SortableField()
		{
		}

		/// <summary>
		/// Copies the internal name, display name and type. IsAscending keeps its initial value of
		/// true.
		/// </summary>
		public SortableField(QueryField field)
		{
			InternalName = field.InternalName;
			DisplayName = field.DisplayName;
			FieldType = field.FieldType;
		}
	}
}
