/*
 * Holds a single named boolean, returns its text as "True" or "False" and its value boxed as an
 * object, dispatches to the visitor's overload for this type, and clones name, value and transient
 * flag.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{	
	[XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
	public class BooleanProperty : Property
	{
		/// <summary>
		/// Defaults to false when the property is built with the parameterless constructor.
		/// </summary>
		private Boolean valueField;

		[XmlElement("Value")]
		public Boolean Value
		{
			set { valueField = value; }
			get { return valueField; }
		}

		public BooleanProperty ()
			: base()
		{
		}

		public BooleanProperty(String name, Boolean value)
			: base(name)
		{
			this.valueField = value;
		}

		public override String GetValueAsString()
		{
			return valueField.ToString();
		}

		public override Object GetValueAsObject()
		{
			return valueField;
		}

		public override void accept(IPropertyVisitor propertyVisitor)
		{
			propertyVisitor.visit(this);
		}

		public override Property Clone()
		{
			BooleanProperty newBooleanProperty = new BooleanProperty(this.Name, this.valueField);
			newBooleanProperty.IsTransient = IsTransient;

			return newBooleanProperty;
		}
	}
}
