/*
 * An ExpressionValue that expresses a date as an integer count of TimeUnit units, written as the
 * value and unit attributes.
 */
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Query;
namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class RelativeDateValue : ExpressionValue
	{
		[XmlAttribute("value")]
		public int Value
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

		[XmlAttribute("unit")]
		public TimeUnit Unit
		{
			get
			{
				return this.unitField;
			}
			set
			{
				// Setting Unit marks it specified; the parameterless constructor leaves it
				// unspecified with Value 0.
				this.unitFieldSpecified = true;
				this.unitField = value;
			}
		}

		[XmlIgnore]
		public bool unitSpecified
		{
			get
			{
				return this.unitFieldSpecified;
			}
			set
			{
				this.unitFieldSpecified = value;
			}
		}

		public RelativeDateValue(int value, TimeUnit unit)
		:base()
		{	
		// The sign of value is stored as given; nothing here restricts it.
		this.Value = value;
		this.Unit = unit;
		}

		public RelativeDateValue()
		:base()
		{
		}

		private int valueField;

		private TimeUnit unitField;
		
		private bool unitFieldSpecified;
	}
}
