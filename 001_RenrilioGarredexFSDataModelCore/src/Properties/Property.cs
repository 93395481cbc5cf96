/*
 * Abstract base of all named property values, holding the name and a transient flag and building
 * query and display text from the string form each subclass supplies. The XmlInclude list names
 * each subtype so the serializer can read and write them wherever a Property is declared.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{	
	[XmlIncludeAttribute(typeof(BooleanProperty))]
	[XmlIncludeAttribute(typeof(BooleanArrayProperty))]
	[XmlIncludeAttribute(typeof(StringProperty))]
	[XmlIncludeAttribute(typeof(StringArrayProperty))]
	[XmlIncludeAttribute(typeof(DateProperty))]
	[XmlIncludeAttribute(typeof(DateArrayProperty))]
	[XmlIncludeAttribute(typeof(NumberProperty))]
	[XmlIncludeAttribute(typeof(NumberArrayProperty))]
	[XmlIncludeAttribute(typeof(ObjectIdProperty))]
	[XmlIncludeAttribute(typeof(ObjectIdArrayProperty))]
	[XmlIncludeAttribute(typeof(RichTextProperty))]
	[SerializableAttribute()]
	[XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class Property
	{
		public static readonly String NULL_STRING = "";

		public const String NAME_SEPARATOR = ".";
		public static readonly String VALUE_SEPARATOR = "; ";

		private String nameField;

		private Boolean isTransientField;

		[XmlAttribute("name")]
		public String Name
		{
			set { nameField = value; }
			get { return nameField; }
		}

		[XmlAttribute("isTransient")]
		public Boolean IsTransient
		{
			set { isTransientField = value; }
			get { return isTransientField; }
		}

		public Property()
		{
		}

		public Property(String name)
		{
			Name = name;
		}

		public abstract String GetValueAsString();

		public abstract Object GetValueAsObject();

		public String GetQueryFormattedProperty()
		{
			// Produces name='value' with single quotes in the value doubled. Example: a Name of
			// title and a value of it's give title='it''s'. A null value string ends up as two
			// adjacent quotes.
			return Name + "='" + EscapeQueryValue(this.GetValueAsString()) + "'";
		}

		private static String EscapeQueryValue(String value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Gives name=value without quoting or escaping, for example flag=True for a
		/// BooleanProperty.
		/// </summary>
		public override String ToString()
		{
			StringBuilder buffer = new StringBuilder(1024);
			buffer.Append(Name);
			buffer.Append("=");
			appendValue(buffer);
			return buffer.ToString();
		}

		private void appendValue(StringBuilder buffer)
		{
			buffer.Append(this.GetValueAsString());
		}

		public abstract void accept(IPropertyVisitor propertyVisitor);

		public abstract Property Clone();
	}
}
