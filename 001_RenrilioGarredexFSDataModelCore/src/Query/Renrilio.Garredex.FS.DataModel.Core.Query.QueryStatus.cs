/*
 * Progress and totals for a query: whether it has finished, whether more results remain, a global
 * result count and a list of RepositoryStatusInfo entries. QueryResult, QueryFacet and
 * QueryCluster each carry one.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class QueryStatus
	{
		[XmlElement("RepositoryStatusInfos")]
		public List<RepositoryStatusInfo> RepositoryStatusInfos
		{
			get
			{
				// Created on first read, so entries can be added directly.
				if(this.repositoryStatusInfosField == null)
				{
					this.repositoryStatusInfosField = new List<RepositoryStatusInfo>();
				}
				return this.repositoryStatusInfosField;
			}
			set
			{
				this.repositoryStatusInfosField = value;
			}
		}

		[XmlAttribute("hasMoreResults")]
		public bool HasMoreResults
		{
			get
			{
				return this.hasMoreResultsField;
			}
			set
			{
				this.hasMoreResultsField = value;
			}
		}

		[XmlAttribute("isCompleted")]
		public bool IsCompleted
		{
			get
			{
				return this.isCompletedField;
			}
			set
			{
				this.isCompletedField = value;
			}
		}

		[XmlAttribute("globalResultsCount")]
		public int GlobalResultsCount
		{
			get
			{
				return this.globalResultsCountField;
			}
			set
			{
				this.globalResultsCountField = value;
			}
		}
		
		/// <summary>
		/// Both flags start false and the count starts at 0 until they are set.
		/// </summary>
		public QueryStatus()
		:base()
		{
			
		}

		private List<RepositoryStatusInfo> repositoryStatusInfosField;

		private bool hasMoreResultsField;

		private bool isCompletedField;

		private int globalResultsCountField;
	}
}
