/*
 * Describes which properties to include or exclude and in which filter mode, as an
 * XML-serializable profile. Both lists are created on first read, and Clone copies their entries
 * into fresh lists.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class PropertyProfile : Profile
	{
		private List<String> includePropertiesField;
		private List<String> excludePropertiesField;
		private PropertyFilterMode filterModeField;
		private Boolean filterModeFieldSpecified;

		[XmlElement("IncludeProperties")]
		public List<String> IncludeProperties
		{
			set { includePropertiesField = value; }
			// Never returns null: a null given to the setter is replaced by a new empty list on
			// the next read.
			get
			{
				if(includePropertiesField == null)
				{
					includePropertiesField = new List<String>();
				}
				return includePropertiesField;
			}
		}

		[XmlElement("ExcludeProperties")]
		public List<String> ExcludeProperties
		{
			set { excludePropertiesField = value; }
			get
			{
				if(excludePropertiesField == null)
				{
					excludePropertiesField = new List<String>();
				}
				return excludePropertiesField;
			}
		}

		[XmlAttribute("filterMode")]
		public PropertyFilterMode FilterMode
		{
			set
			{
				filterModeSpecified = true;
				filterModeField = value;
			}
			get { return filterModeField; }
		}

		[XmlIgnore()]
		public Boolean filterModeSpecified
		{
			set { filterModeFieldSpecified = value; }
			get { return filterModeFieldSpecified; }
		}

		/// <summary>
		/// Leaves the filter mode unflagged, unlike the other constructor, whose setter call raises
		/// the flag.
		/// </summary>
		public PropertyProfile()
			: base()
		{
		}

		public PropertyProfile(PropertyFilterMode filterMode)
		{
			FilterMode = filterMode;
			filterModeSpecified = true;
		}

		public override Profile Clone()
		{
			PropertyProfile profile = new PropertyProfile();
			// The new instance starts unflagged, so when the source has no mode assigned, the
			// clone keeps the default enum value and a false flag.
			if (filterModeFieldSpecified)
			{
				profile.FilterMode = FilterMode;
				profile.filterModeSpecified = true;
			}
			else
				filterModeSpecified = false;

			// Entries are copied into the clone's own lists, so later edits to either profile's
			// lists do not reach the other.
			foreach (String excludeProperty in ExcludeProperties)
				profile.ExcludeProperties.Add(excludeProperty);

			foreach (String includeProperty in IncludeProperties)
				profile.IncludeProperties.Add(includeProperty);

			return profile;
		}
	}
}
