using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// Property that holds numeric values.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class NumberProperty : Property
    {
    #region Private Members

      private object itemField;

      /// <summary>
      /// XmlSerializer chooses the element name from the runtime type, so the setter below has to
      /// leave only short, double, long, float or int in the field.
      /// </summary>
      [XmlElement("Short", typeof(short))]
      [XmlElement("Double", typeof(double))]
      [XmlElement("Long", typeof(long))]
      [XmlElement("Float", typeof(float))]
      [XmlElement("Integer", typeof(int))]
      public object Item
{
    get
    {
        return itemField;
    }
    set
    {
        if (value is Byte)
        {
            // Byte and SByte widen to Int32, since there is no element name for them.
            itemField = Convert.ToInt32((byte)value);
        }
        else if (value is SByte)
        {
            itemField = Convert.ToInt32((sbyte)value);
        }
        else if (value is UInt32)
        {
            // Unsigned 16- and 32-bit values become Int64 so the full unsigned range still fits.
            itemField = Convert.ToInt64((UInt32)value);
        }
        else if (value is UInt16)
        {
            itemField = Convert.ToInt64((UInt16)value);
        }
        else if (value is UInt64)
        {
            // Values above Int64.MaxValue wrap to negative numbers.
            itemField = (Int64)(UInt64)value;
        }
        else if (value is Decimal)
        {
            // Decimal is narrowed to Single and loses precision.
            itemField = Convert.ToSingle((Decimal)value);
        }
        else
        {
            itemField = value;
        }
    }
}

    #endregion

    #region Public Methods

        public NumberProperty()
        {
        }

        /// <summary>
        /// Constructs a new NumberProperty with the specified name and an object value.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <param name="value">The property value.</param>
        public NumberProperty(String name, Object value)
            : base(name)
        {
            Item = value; // Ensure that any required data type conversion occurs
        }

	public override String GetValueAsString()
        {
            // Throws if the property holds no value.
            return itemField.ToString();
        }

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The property value.</returns>
        public override Object GetValueAsObject()
        {
            return itemField;
        }


	/// <summary>
	/// Accepts a IPropertyVisitor instance and on it invokes the visit operation corresponding to this property type. 
	/// </summary>
	/// <param name="propertyVisitor">The propertyVisitor, which visit operation will be invoked on this object.</param>
   	public override void accept(IPropertyVisitor propertyVisitor)
   	{
	    propertyVisitor.visit(this);
	}

        public override Property Clone()
        {
            // Passing Item back through the constructor runs the conversion again, which has no
            // effect on values that are already converted.
            NumberProperty clonedProp = new NumberProperty(this.Name, this.Item);
            clonedProp.IsTransient = this.IsTransient;
            return clonedProp;
        }


    #endregion
    }
}
