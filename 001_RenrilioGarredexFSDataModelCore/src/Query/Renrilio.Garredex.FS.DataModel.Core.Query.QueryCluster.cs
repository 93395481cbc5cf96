/*
 * Response wrapper for a clustering request: the query id, its QueryStatus and a list of
 * ClusterTree results, each of which carries its own strategy.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class QueryCluster
	{
		[XmlElement("ClusterTrees")]
		public List<ClusterTree> ClusterTrees
		{
			get
			{
				// Created on first read, so AddClusterTree works on a new instance without any
				// setup.
				if(this.clusterTreesField == null)
				{
					this.clusterTreesField = new List<ClusterTree>();
				}
				return this.clusterTreesField;
			}
			set
			{
				this.clusterTreesField = value;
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

		public QueryCluster()
		:base()
		{
			
		}

		public void AddClusterTree(ClusterTree tree)
		{
			this.ClusterTrees.Add(tree);
		}

        private List<ClusterTree> clusterTreesField;

		private QueryStatus queryStatusField;
		
		private string queryIdField;
		      
	}
}
