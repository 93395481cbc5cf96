/*
 * A leaf Expression that tests one named property against a value under a Condition, with an
 * optional data type, a repeat flag and case sensitivity. The value can be any ExpressionValue
 * subtype, so the same expression can hold a single value, a list, a range or a relative date.
 * Every constructor chains down to the one taking an ExpressionValue, which is the only place
 * where defaults are applied.
 */
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class PropertyExpression : Expression
	{
		[XmlElement("value")]
		public ExpressionValue Value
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
		
		[XmlAttribute("property")]
		public string Property
		{
			get
			{
				return this.propertyField;
			}
			set
			{
				this.propertyField = value;
			}
		}

		[XmlAttribute("condition")]
		public Condition Condition
		{
			get
			{
				return this.conditionField;
			}
			set
			{
				// Any assignment sets conditionSpecified, so every constructor leaves it true.
				this.conditionSpecified = true;
				this.conditionField = value;
			}
		}

		[XmlIgnore]
		public bool conditionSpecified
		{
			get
			{
				return this.conditionFieldSpecified;
			}
			set
			{
				this.conditionFieldSpecified = value;
			}
		}

		[XmlAttribute("dataType")]
		public DataType DataType
		{
			get
			{
				return this.dataTypeField;
			}
			set
			{
				// No constructor sets DataType, so dataTypeSpecified stays false until this setter
				// runs or the flag is set directly.
				this.dataTypeSpecified = true;
				this.dataTypeField = value;
			}
		}

		[XmlIgnore]
		public bool dataTypeSpecified
		{
			get
			{
				return this.dataTypeFieldSpecified;
			}
			set
			{
				this.dataTypeFieldSpecified = value;
			}
		}

		/// <summary>
		/// Kept as a string rather than a bool. Null means unset, and that is what the constructors
		/// leave.
		/// </summary>
		[XmlAttribute("isRepeated")]
		public string IsRepeated
		{
			get
			{
				return this.isRepeatedField;
			}
			set
			{
				this.isRepeatedField = value;
			}
		}

		[XmlAttribute("isCaseSensitive")]
		public bool IsCaseSensitive
		{
			get
			{
				return this.isCaseSensitiveField;
			}
			set
			{
				this.isCaseSensitiveField = value;
			}
		}
		
		/// <summary>
		/// Chains to ("", CONTAINS) and then to a SimpleValue wrapping "", so even a blank
		/// expression has a non-null Value.
		/// </summary>
		public PropertyExpression()
		:this("", Condition.CONTAINS)
		{
		}

		public PropertyExpression(string property, Condition condition)
		:this(property, condition, "")
		{
		}

		public PropertyExpression(string property, Condition condition, string value)
		:this(property, condition, new SimpleValue(value))
		{
		}

		public PropertyExpression(string property, Condition condition, ExpressionValue value)
		:base()
		{
			this.Property = property;
			this.Condition = condition;
			this.Value = value;
			// Case-sensitive by default, through the static constant.
			this.IsCaseSensitive = DEFAULT_CASE_SENSITIVITY;
			this.IsRepeated = null;
		}

		private static readonly bool DEFAULT_CASE_SENSITIVITY = true;

		private ExpressionValue valueField;
		private string propertyField;
		private Condition conditionField;
		private bool conditionFieldSpecified;
		private DataType dataTypeField;
		private bool dataTypeFieldSpecified;
		private string isRepeatedField = null;
		private bool isCaseSensitiveField; //we set DEFAULT_CASE_SENSITIVITY in the ctor
	}
}
