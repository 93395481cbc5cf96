/*
 * Response wrapper for a facet request: the query id, its QueryStatus and the list of Facet
 * results.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class QueryFacet
	{
		[XmlElement("facets")]
		public List<Facet> Facets
		{
			get
			{
				// Created on first read, so a null passed to the constructor reads back as an
				// empty list.
				if(this.facetsField == null)
				{
					this.facetsField = new List<Facet>();
				}
				return this.facetsField;
			}
			set
			{
				this.facetsField = value;
			}
		}

		[XmlElement("queryStatus")]
		public QueryStatus QueryStatus
		{
			get
			{
				return this.queryStatusField;
			}
			set
			{
				this.queryStatusField = value;
			}
		}

		[XmlAttribute("queryId")]
		public string QueryId
		{
			get
			{
				return this.queryIdField;
			}
			set
			{
				this.queryIdField = value;
			}
		}

		public QueryFacet()
		:base()
		{
		}
		
		/// <summary>
		/// Assigns each argument as given, with no checks.
		/// </summary>
		public QueryFacet(List<Facet> facets, QueryStatus queryStatus, string queryId)
		:base()
		{
			this.Facets = facets;
			this.QueryStatus = queryStatus;
			this.QueryId = queryId;
		}
		
		private List<Facet> facetsField;

		private QueryStatus queryStatusField;

		private string queryIdField;
	}
}
