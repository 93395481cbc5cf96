/*
 * Response wrapper for a search: the query id, its QueryStatus and a DataPackage holding the
 * returned DataObjects. DataObjects and AddDataObject both go through the DataPackage getter,
 * which creates an empty package when none is set, so results can be added to any instance.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core;
using System.Collections.Generic;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class QueryResult
	{
		
		[XmlElement("dataPackage")]
		public DataPackage DataPackage
		{
			get
			{
				if(this.dataPackageField == null)
				{
					this.dataPackageField = new DataPackage();
				}
				return this.dataPackageField;
			}
			set
			{
				this.dataPackageField = value;
			}
		}

		/// <summary>
		/// XmlIgnore keeps this shortcut out of the XML, because the same objects are already
		/// written inside dataPackage. Reading it creates a DataPackage if none exists.
		/// </summary>
		[XmlIgnore]
		public List<DataObject> DataObjects
		{
			get
			{
				return this.DataPackage.DataObjects;
			}
			set
			{
				this.DataPackage.DataObjects = value; 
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

		public QueryResult()
		:base()
		{	
		}
		
		public QueryResult(string queryId, DataPackage dataPackage)
		:base()
		{
			this.QueryId = queryId;
			// A null here is replaced by a new DataPackage on the next read.
			this.DataPackage = dataPackage;
		}

		public QueryResult(DataPackage dataPackage)
		:base()
		{
			this.DataPackage = dataPackage;
		}

		public QueryResult(string queryId)
		:base()
		{
			this.QueryId = queryId;
		}

		public void AddDataObject(DataObject dataObject)
		{
		  this.DataPackage.AddDataObject(dataObject);
		}

        private DataPackage dataPackageField;

		private QueryStatus queryStatusField;

		private string queryIdField;
	}
}
