/*
 * Combines one list's field set with any number of web-level field sets, so a field can be found
 * by internal name whether it is defined on the list or on a web. It also carries the content type
 * or types chosen for a query, and it reports whether any list or web field is required.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Scheme {
	internal sealed class AllFields {
		#region Constructors

		public AllFields(ListFields listFields)
			: this(listFields, Enumerable.Empty<WebFields>()) {
		}

		public AllFields(ListFields listFields, IEnumerable<WebFields> allWebFields) {
			ListFields = listFields;
			AllWebFields = allWebFields;
		}

		#endregion

		#region Properties

		public string ListId => ListFields.ListId.Id;

		public ListFields ListFields { get; }

		public IEnumerable<WebFields> AllWebFields { get; }

		public IContentType ContentType { get; set; }

		public IEnumerable<IContentType> ContentTypes { get; set; }

		/// <summary>
		/// The list's fields take precedence, then each web set in the order given; the first match
		/// wins, and null means no set has the name.
		/// </summary>
		public IField this[string internalName] {
			get {
				IField field = ListFields[internalName];
				if (field != null) {
					return field;
				}

				foreach (WebFields f in AllWebFields) {
					field = f[internalName];
					if (field != null) {
						return field;
					}
				}

				return null;
			}
		}

		#endregion


		#region Methods

		public bool FromList(string listId) {
			return ListFields.FromList(listId);
		}

		public bool HasRequiredFields {
			get {
				// A null ListFields or Fields counts as having no required fields rather than
				// throwing.
				if (ListFields?.Fields?.Any(f => f.Required) == true) {
					return true;
				}

				if (AllWebFields.Any(wfs => wfs?.Fields?.Any(f => f.Required) == true)) {
					return true;
				}

				return false;
			}
		}

		#endregion
	}
}
