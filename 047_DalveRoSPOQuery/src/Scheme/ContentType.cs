/*
 * Holds a content type's id, name, group and schema XML as serializable properties, and derives
 * from them its base CMS kind and facts about its fields. The schema string is parsed lazily on
 * first use of FieldNames or HasRequiredFields, and the parsed root is cached. A parse failure is
 * swallowed and leaves the schema unset, so each later access parses again.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Query.Scheme {
	public sealed class ContentType : IContentType {
		#region Fields

		[JsonIgnore]
		private IEnumerable<string> fFieldNames;
		private XElement fSchema;

		#endregion


		#region Constructors

		public ContentType() {
		}

		#endregion


		#region Properties

		public string Id { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public string SchemaXml { get; set; }

		[JsonIgnore]
		public CmsType BaseType {
			get {
				// The first matching id prefix wins, so an id that extends another checked prefix
				// must be tested before it; an id matching none of them is an Item.
				if (Id.StartsWith(SP.DocumentSetContentTypeId)) {
					return CmsType.DocSet;
				}

				if (Id.StartsWith(SP.DocumentLinkTypeId)) {
					return CmsType.Link;
				}

				if (Id.StartsWith(SP.FolderContentTypeId)) {
					return CmsType.Folder;
				}

				if (Id.StartsWith(SP.DocumentContentTypeId)) {
					return CmsType.File;
				}

				return CmsType.Item;
			}
		}

		[JsonIgnore]
		public bool IsFile => BaseType == CmsType.File;

		[JsonIgnore]
		public bool IsFolder => BaseType == CmsType.Folder;

		[JsonIgnore]
		public bool IsDocSet => BaseType == CmsType.DocSet;

		public IEnumerable<string> FieldNames {
			get {
				_LoadSchema();
				// Names are computed once and cached. With no Fields element the result is an
				// empty array, a Field without a Name attribute adds a null entry, and with no
				// parsed schema null is returned.
				if (fSchema != null && fFieldNames == null) {
					fFieldNames = fSchema.Element("Fields")?.Elements("Field")
						?.Select(elem => elem.Attribute("Name")?.Value)
						?.ToArray() ?? new string[0];
				}

				return fFieldNames;
			}
		}

		[JsonIgnore]
		public bool HasRequiredFields {
			get {
				_LoadSchema();
				if (fSchema != null) {
					return fSchema.Element("Fields")?.Elements("Field")?.Any(el => _IsRequired(el)) == true;
				}

				return false;
			}
		}

		#endregion


		#region Internal Methods

		private void _LoadSchema() {
			if (fSchema == null && SchemaXml.HasValue()) {
				try {
					fSchema = XDocument.Parse(SchemaXml)?.Root;
				} catch {
				}
			}
		}

		private static bool _IsRequired(XElement el) {
			// Values are lowercased before comparing, so Required="TRUE" counts. A missing
			// attribute counts as false; a read-only or non-customizable field is never reported
			// as required.
			bool isReadOnly = el?.Attribute("ReadOnly")?.Value?.ToLower() == "true";
			bool noCustomize = el?.Attribute("NoCustomize")?.Value?.ToLower() == "true";
			bool isRequired = el?.Attribute("Required")?.Value?.ToLower() == "true";

			return !isReadOnly && !noCustomize && isRequired;
		}

		#endregion
	}
}
