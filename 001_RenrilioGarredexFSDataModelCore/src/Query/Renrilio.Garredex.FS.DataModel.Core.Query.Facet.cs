/*
 * A facet result: the FacetDefinition that asked for it plus the FacetValue buckets it produced,
 * each of which may nest child values. It derives from GroupingTree, and instances are collected
 * in QueryFacet.Facets.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class Facet : GroupingTree
	{
		[XmlElement("values")]
		public List<FacetValue> Values
		{
			get
			{
				// Created on first read, so a null passed to the constructor reads back as an
				// empty list.
				if(this.valuesField == null)
				{
					this.valuesField = new List<FacetValue>();
				}
				return this.valuesField;
			}
			set
			{
				this.valuesField = value;
			}
		}

		[XmlElement("facetDefinition")]
		public FacetDefinition FacetDefinition
		{
			get
			{
				return this.facetDefinitionField;
			}
			set
			{
				this.facetDefinitionField = value;
			}
		}

		
		public Facet()
		:base()
		{
		}

		public Facet(List<FacetValue> facetValues, FacetDefinition facetDefinition)
		:base()
		{
			this.Values = facetValues;
			this.FacetDefinition = facetDefinition;
		}
		
		private List<FacetValue> valuesField;

		private FacetDefinition facetDefinitionField;
	}
}
