/*
 * A leaf Expression that holds a free-text search string, written as the value attribute. Unlike
 * PropertyExpression, it carries no property name and no condition.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class FullTextExpression : Expression
	{
		[XmlAttribute("value")]
		public string Value
		{
			get
			{
				return this.valueField;
			}
			set
			{
				this.valueField = value;
			}
		}

		public FullTextExpression()
		:base()
		{
		}

		public FullTextExpression(string value)
		:base()
		{
			this.Value = value;
		}
		
		private string valueField;
	}
}
