/*
 * One sort key for query results: the name of an attribute and a direction, both written as XML
 * attributes.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class OrderByClause
	{
		[XmlAttribute("attribute")]
		public string Attribute
		{
			get
			{
				return this.attributeField;
			}
			set
			{
				this.attributeField = value;
			}
		}

		[XmlAttribute("isAscending")]
		public bool IsAscending
		{
			get
			{
				return this.isAscendingField;
			}
			set
			{
				this.isAscendingField = value;
			}
		}
		
		public OrderByClause()
		:base()
		{
			// The sort direction defaults to ascending; the attribute stays null until it is
			// assigned.
			this.IsAscending = true;
		}
		
		private string attributeField;
		
		private bool isAscendingField;
		
	}
}
