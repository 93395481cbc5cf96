/*
 * Declares an abstract grouping-tree base and ClusterTree, which pairs the ClusteringStrategy that
 * was used with the list of Cluster results. The XmlInclude on the base lets XmlSerializer write
 * and read a ClusterTree wherever a GroupingTree is expected.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlInclude(typeof(ClusterTree))]
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class GroupingTree
	{
		protected GroupingTree()
		:base()
		{
			
		}
	}

	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class ClusterTree : GroupingTree
	{
		[XmlElement(ElementName = "Clusters")]
		public List<Cluster> Clusters
		{
			get
			{
				// Created lazily, so AddCluster works on a freshly built tree.
				if(this.clustersField == null)
				{
					this.clustersField = new List<Cluster>();
				}
				return this.clustersField;
			}
			set
			{
				this.clustersField = value;
			}
		}

		[XmlElement(ElementName = "Strategy")]
		public ClusteringStrategy Strategy
		{
			get
			{
				return this.strategyField;
			}
			set
			{
				this.strategyField = value;
			}
		}

		public ClusterTree()
		:base()
		{
			
		}

		/// <summary>
		/// Only the strategy is set here; clusters are appended afterwards through AddCluster.
		/// </summary>
		public ClusterTree(ClusteringStrategy clusteringStrategy)
		:base()
		{
			this.Strategy = clusteringStrategy;
		}

		public void AddCluster(Cluster cluster)
		{
			this.Clusters.Add(cluster);
		}

		private List<Cluster> clustersField;

		private ClusteringStrategy strategyField;
	}
}
