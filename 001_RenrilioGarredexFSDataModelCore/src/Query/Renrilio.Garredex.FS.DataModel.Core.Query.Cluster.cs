/*
 * Holds one cluster in a clustering result: the label strings that define it, an optional set of
 * member object identities and a size count. Each is mapped to an XML element or attribute for
 * XmlSerializer, and ClusterTree gathers these objects in its Clusters list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class Cluster : Grouping
	{
		[XmlElement(ElementName = "clusterValues")]
		public List<string> ClusterValues
		{
			// Created on first read, so callers can add labels without setting the list first;
			// assigning null just delays creation until the next read.
			get
			{
				if(this.clusterValuesField == null)
				{
					this.clusterValuesField = new List<string>();
				}
				return this.clusterValuesField;
			}
			set
			{
				this.clusterValuesField = value;
			}
		}

		[XmlElement(ElementName = "ClusterObjectsIdentities")]
		public ObjectIdentitySet ClusterObjectsIdentities
		{
			get
			{
				return this.clusterObjectsIdentitiesField;
			}
			set
			{
				this.clusterObjectsIdentitiesField = value;
			}
		}
		
		/// <summary>
		/// Stored on its own; nothing here keeps it equal to the number of ClusterValues or
		/// identities.
		/// </summary>
		[XmlAttribute("clusterSize")]
		public int ClusterSize
		{
			get
			{
				return this.clusterSizeField;
			}
			set
			{
				this.clusterSizeField = value;
			}
		}

		public Cluster()
		:base()
		{
			
		}

		public Cluster(List<string> labels)
		:base()
		{
			this.ClusterValues = labels;
		}

		/// <summary>
		/// The identity set is not created on demand the way ClusterValues is, so
		/// ClusterObjectsIdentities must be assigned before this is called.
		/// </summary>
		public void AddClusterObject(ObjectIdentity identity)
		{
			this.ClusterObjectsIdentities.AddIdentity(identity);
		}

		private List<string> clusterValuesField;

		private ObjectIdentitySet clusterObjectsIdentitiesField;

		private int clusterSizeField;
	}
}
