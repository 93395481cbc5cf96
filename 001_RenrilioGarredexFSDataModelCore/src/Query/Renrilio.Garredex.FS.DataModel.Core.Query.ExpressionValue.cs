/*
 * Abstract base for the value side of a PropertyExpression. The XmlInclude list names the four
 * concrete kinds XmlSerializer may find in its place.
 */
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Query;
namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlInclude(typeof(SimpleValue))]
	[XmlInclude(typeof(ValueList))]
	[XmlInclude(typeof(RangeValue))]
	[XmlInclude(typeof(RelativeDateValue))]
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class ExpressionValue
	{
		
		protected ExpressionValue()
		:base()
		{
		}
	}
}
