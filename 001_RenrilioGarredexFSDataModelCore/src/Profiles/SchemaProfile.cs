/*
 * Chooses what schema information to include (types, properties, values and relationships) and for
 * which scope, as an XML-serializable profile. The boolean include-properties setting and the
 * PropertyInfoFilter are two views of one choice. Every setter of either one recomputes the other,
 * so the last one written wins. Scope falls back to DEFAULT_SCOPE when unset or empty.
 */
using System;
using System.Xml.Serialization;

using Renrilio.Garredex.FS.DataModel.Core.Schema;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class SchemaProfile : Profile
	{
		/// <summary>
		/// Default scope for the object schema info.
		/// </summary>
		public static readonly string DEFAULT_SCOPE = "Webtop";

		private Boolean includeTypesField;
		private Boolean includePropertiesField;
		private PropertyInfoFilter propertyFilterField;
		private Boolean includeValuesField;
		private Boolean includeRelationshipsField;
		private String scopeField;

		[XmlAttribute("includeTypes")]
		public Boolean IncludeTypes
		{
			set { includeTypesField = value; }
			get { return includeTypesField; }
		}


		[Obsolete("Use parameter PropertyInfoFilter in stead", false)]
		public Boolean IncludeProperties
		{
			set
			{
				includePropertiesField = value;
				// True maps to ALL and false to NONE. The attribute-bound property below and the
				// four-argument constructor use the same mapping.
				propertyFilterField = includePropertiesField
					? PropertyInfoFilter.ALL
					: PropertyInfoFilter.NONE;
			}
			get
			{
				return includePropertiesField;
			}			
		}

		[XmlAttribute("includeProperties")]
		public Boolean ObsoleteIncludeProperties
		{
			set
			{
				includePropertiesField = value;
				propertyFilterField = includePropertiesField
					? PropertyInfoFilter.ALL
					: PropertyInfoFilter.NONE;
			}
			get
			{
				return includePropertiesField;
			}
		}

		[XmlAttribute("propertyFilter")]
		public PropertyInfoFilter PropertyFilter
		{
			set
			{
				propertyFilterField = value;
				// Only ALL counts as including properties; any other filter value, such as NONE,
				// leaves the boolean false.
				includePropertiesField = PropertyInfoFilter.ALL == propertyFilterField;
			}
			get
			{
				return propertyFilterField;
			}
		}

		[XmlAttribute("includeValues")]
		public Boolean IncludeValues
		{
			set { includeValuesField = value; }
			get { return includeValuesField; }
		}

		[XmlAttribute("includeRelationships")]
		public Boolean IncludeRelationships
		{
			set { includeRelationshipsField = value; }
			get { return includeRelationshipsField; }
		}

		[XmlAttribute("scope")]
		public String Scope
		{
			// Never returns null or empty, because both map to DEFAULT_SCOPE.
			get { return String.IsNullOrEmpty(scopeField) ? DEFAULT_SCOPE : scopeField; }
			set { scopeField = value; }
		}
		
		/// <summary>
		/// A default instance has every include flag false and the default PropertyInfoFilter
		/// value, and its scope reads as DEFAULT_SCOPE.
		/// </summary>
		public SchemaProfile()
			: base()
		{
		}
		public SchemaProfile(String scope, Boolean includeTypes, Boolean includeProperties, Boolean includeValues)
		{
			includePropertiesField = includeProperties;
			propertyFilterField = includePropertiesField
				? PropertyInfoFilter.ALL
				: PropertyInfoFilter.NONE;
			IncludeTypes = includeTypes;
			IncludeValues = includeValues;
			Scope = scope;
		}

		public SchemaProfile(String scope, Boolean includeTypes, Boolean includeProperties, Boolean includeValues, Boolean includeRelationships)
			: this(scope, includeTypes, includeProperties, includeValues)
		{
			IncludeRelationships = includeRelationships;
		}

		/// <summary>
		/// Chains with includeProperties false, which first sets NONE. It then overwrites the
		/// filter with the given one and derives the boolean again from it.
		/// </summary>
		public SchemaProfile(String scope, Boolean includeTypes, PropertyInfoFilter propertyInfoFilter, Boolean includeValues, Boolean includeRelationships)
			: this(scope, includeTypes, false, includeValues, includeRelationships)
		{
			propertyFilterField = propertyInfoFilter;
			includePropertiesField = PropertyInfoFilter.ALL == propertyFilterField;
		}

		public override Profile Clone()
		{
			// Scope is copied through its getter, so a source with an empty scope yields a clone
			// whose scope field holds DEFAULT_SCOPE explicitly.
			SchemaProfile schemaProfile = new SchemaProfile();
			schemaProfile.includePropertiesField = includePropertiesField;
			schemaProfile.IncludeTypes = IncludeTypes;
			schemaProfile.IncludeValues = IncludeValues;
			schemaProfile.Scope = Scope;
			schemaProfile.IncludeRelationships = IncludeRelationships;
			// Set last, because the PropertyFilter setter recomputes includePropertiesField from
			// the filter and replaces the raw copy made above.
			schemaProfile.PropertyFilter = PropertyFilter;

			return schemaProfile;
		}
	}
}
