/*
 * Describes one facet to compute: the attributes to group on, the sort, extra properties, a name,
 * a groupBy string and a cap on the number of returned values. SubFacetDefinition points to
 * another FacetDefinition, so definitions can be chained to any depth. It derives from
 * GroupingStrategy, like ClusteringStrategy does.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class FacetDefinition : GroupingStrategy
	{
		[XmlElement("attributes")]
		public List<string> Attributes
		{
			get
			{
				if(this.attributesField == null)
				{
					// Created on first read, so a null passed to the constructor becomes an empty
					// list when it is read.
					this.attributesField = new List<string>();
				}
				return this.attributesField;
			}
			set
			{
				this.attributesField = value;
			}
		}

		[XmlElement("facetSort")]
		public FacetSort FacetSort
		{
			get
			{
				return this.facetSortField;
			}
			set
			{
				this.facetSortField = value;
			}
		}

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

		/// <summary>
		/// Recursive link; the chain must end in null. XmlSerializer throws when it detects a
		/// circular reference, so a definition cannot appear twice in its own chain.
		/// </summary>
		[XmlElement("subFacetDefinition")]
		public FacetDefinition SubFacetDefinition
		{
			get
			{
				return this.subFacetDefinitionField;
			}
			set
			{
				this.subFacetDefinitionField = value;
			}
		}

		[XmlAttribute("name")]
		public string Name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
			}
		}

		[XmlAttribute("groupBy")]
		public string GroupBy
		{
			get
			{
				return this.groupByField;
			}
			set
			{
				this.groupByField = value;
			}
		}

		/// <summary>
		/// Left at 0 by the parameterless constructor. Nothing here gives a meaning to zero or
		/// negative values.
		/// </summary>
		[XmlAttribute("maxFacetValues")]
		public int MaxFacetValues
		{
			get
			{
				return this.maxFacetValuesField;
			}
			set
			{
				this.maxFacetValuesField = value;
			}
		}

		public FacetDefinition()
		:base()
		{
		}

		/// <summary>
		/// Each argument is assigned as given, with no checks, so any of them may be null.
		/// </summary>
		public FacetDefinition(List<string> attributes,
								FacetSort facetSort,
        							PropertySet properties,
        							FacetDefinition subFacetDefinition,
        							string name,
        							string groupBy,
        							int maxFacetValues)
		:base()
		{
			this.Attributes = attributes;
			this.FacetSort = facetSort;
			this.Properties = properties;
			this.SubFacetDefinition = subFacetDefinition;
			this.Name = name;
			this.GroupBy = groupBy;
			this.MaxFacetValues = maxFacetValues;
		}


		private List<string> attributesField;

		private FacetSort facetSortField;

		private PropertySet propertiesField;

		private FacetDefinition subFacetDefinitionField;

		private string nameField;
		
		private string groupByField;
		
		private int maxFacetValuesField;
	}
}
