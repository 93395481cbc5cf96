/*
 * One bucket in a facet result: the value string, how many items matched it, optional properties
 * and child buckets for the next level. SubFacetValues makes FacetValue recursive, so a Facet's
 * Values form a tree rather than a flat list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class FacetValue : Grouping
	{
		[XmlElement("properties")]
		public PropertySet Properties
		{
			get
			{
				return this.propertiesField;
			}
			set
			{
				this.propertiesField = value;
			}
		}

		[XmlElement("subFacetValues")]
		public List<FacetValue> SubFacetValues
		{
			get
			{
				// Created on first read, so callers can add children directly, and a null passed
				// to the constructor reads back as empty.
				if(this.subFacetValuesField == null)
				{
					this.subFacetValuesField = new List<FacetValue>();
				}
				return this.subFacetValuesField;
			}
			set
			{
				this.subFacetValuesField = value;
			}
		}

		[XmlAttribute("value")]
		public string Value
		{
			get
			{
				return this.valueField;
			}
			set
			{
				this.valueField = value;
			}
		}

		[XmlAttribute("count")]
		public int Count
		{
			get
			{
				return this.countField;
			}
			set
			{
				this.countField = value;
			}
		}

		public FacetValue()
		:base()
		{
			
		}

		/// <summary>
		/// Count is stored as given; nothing checks it against the counts of the child values.
		/// </summary>
		public FacetValue(PropertySet propertySet, List<FacetValue> subFacets, string value, int count)
		:base()
		{
			this.Properties = propertySet;
			this.SubFacetValues = subFacets;
			this.Value = value;
			this.Count = count;
		}
		
		private PropertySet propertiesField;
		
		private List<FacetValue> subFacetValuesField;
		
		private string valueField;
		
		private int countField;
	}
}
