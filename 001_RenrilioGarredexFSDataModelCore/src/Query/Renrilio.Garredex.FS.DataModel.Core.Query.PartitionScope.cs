/*
 * Names a partition inside a repository as a pair of XML attributes. Both are plain strings, and
 * neither is checked.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class PartitionScope
	{
		[XmlAttribute("partitionName")]
		public string PartitionName
		{
			get
			{
				return this.partitionNameField;
			}
			set
			{
				this.partitionNameField = value;
			}
		}

		[XmlAttribute("repositoryName")]
		public string RepositoryName
		{
			get
			{
				return this.repositoryNameField;
			}
			set
			{
				this.repositoryNameField = value;
			}
		}
		
		public PartitionScope()
		:base()
		{
		        
		}
		
		/// <summary>
		/// The arguments come repository first, while the assignments run partition first. The
		/// order does not matter, because the two setters do not depend on each other.
		/// </summary>
		public PartitionScope(string repositoryName, string partitionName)
		:base()
		{
			this.PartitionName = partitionName;
			this.RepositoryName = repositoryName;
		}
		
		private string partitionNameField;

		private string repositoryNameField;
		
	}
}
