/*
 * An ExpressionValue for a range between two bounds. Both bounds are kept as strings, so they are
 * neither parsed nor compared here.
 */
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Query;
namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class RangeValue : ExpressionValue
	{

		[XmlAttribute("fromValue")]
		public string FromValue
		{
			get
			{
				return this.fromValueField;
			}
			set
			{
				this.fromValueField = value;
			}
		}

		[XmlAttribute("toValue")]
		public string ToValue
		{
			get
			{
				return this.toValueField;
			}
			set
			{
				this.toValueField = value;
			}
		}

		public RangeValue()
		:base()
		{	
		}
		
		/// <summary>
		/// Either bound may be null; nothing here says what a missing bound means.
		/// </summary>
		public RangeValue(string from, string to)
		:base()
		{
			this.FromValue = from;
			this.ToValue = to;
		}

		private string fromValueField;

		private string toValueField;
	}
}
