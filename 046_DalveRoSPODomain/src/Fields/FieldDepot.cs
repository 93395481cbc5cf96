/*
 * Holds query fields grouped as XML. There is one common group with no ListId and optional groups
 * keyed by list id. A list's target fields are the common fields followed by that list's own
 * fields. Update replaces the common group's fields and then adds, replaces or removes the list's
 * group depending on whether listFields is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Fields
{
	[XmlRoot(ElementName = "Root")]
	public sealed class FieldDepot
	{
		[XmlArray(ElementName = "Groups")]
		[XmlArrayItem("Group", typeof(FieldGroup))]
		public readonly List<FieldGroup> FieldGroups = new List<FieldGroup>();

		/// <summary>
		/// Needs a group without a ListId to exist, because the Fields of the FirstOrDefault result
		/// are read without a null check.
		/// </summary>
		public IEnumerable<QueryField> CommonFields
		{
			get
			{
				return FieldGroups
					.FirstOrDefault(fg => fg.IsCommon)
					.Fields;
			}
		}

		/// <summary>
		/// Empty when no group matches listId, so an unknown list yields no fields.
		/// </summary>
		public IEnumerable<QueryField> ListFields(string listId)
		{
			var fields = FieldGroups
				.FirstOrDefault(fg => fg.ListId.MatchGuid(listId))
				?.Fields;

			return fields ?? Enumerable.Empty<QueryField>();
		}

		/// <summary>
		/// Common fields come first. ToArray takes a snapshot, so later edits to the groups do not
		/// show up in the result.
		/// </summary>
		public IEnumerable<QueryField> TargetFields(string listId)
		{
			return CommonFields.Concat(ListFields(listId)).ToArray();
		}

		public IEnumerable<string> TargetInternalNames(string listId)
		{
			return TargetFields(listId).Select(f => f.InternalName).ToArray();
		}

		/// <summary>
		/// Example: with no group yet for listId "L" and two listFields, a new group for "L" is
		/// added. Later, an empty listFields for "L" removes that group. With no group and empty
		/// listFields, Remove(null) changes nothing. A non-empty listFields replaces the fields of
		/// an existing group. The common group must exist in every case.
		/// </summary>
		public void Update(IEnumerable<QueryField> commonFields, string listId, IEnumerable<QueryField> listFields)
		{
			FieldGroups
				.FirstOrDefault(fg => fg.IsCommon)
				.Update(commonFields);

			var targetGroup = FieldGroups.FirstOrDefault(fg => fg.ListId.MatchGuid(listId));

			if (targetGroup == null && !listFields.IsEmpty())
			{
				FieldGroups.Add(new FieldGroup(listId, listFields));
				return;
			}

			if (listFields.IsEmpty())
			{
				FieldGroups.Remove(targetGroup);
				return;
			}

			targetGroup.Update(listFields);
		}

		/// <summary>
		/// True only when there are no groups at all, not merely no fields.
		/// </summary>
		public bool IsEmpty => FieldGroups.IsEmpty();
	}
}
