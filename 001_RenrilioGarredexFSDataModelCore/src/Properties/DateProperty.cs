using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{

    /// <summary>
    /// Property that holds DateTime values.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class DateProperty : Property
    {
    #region Private Members

      private DateTime? valueField;

      /// <summary>
      /// IsNullable lets a null Value be written as an explicit nil element instead of being left
      /// out.
      /// </summary>
      [XmlElement("Value", IsNullable = true)]
      public DateTime? Value
      {
	  get
	  {
	      return valueField;
	  }
	  set
	  {
	      valueField = value;
	  }
      }

    #endregion

    #region Public Methods

        public DateProperty()
        {
        }

	/// <summary>
	/// Constructs a new DateProperty with the specified name and DateTime value.
	/// </summary>
	/// <param name="name">The property name.</param>
	/// <param name="value">The property value.</param>
        public DateProperty(String name, DateTime? value)
            : base(name)
        {
            valueField = value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The property value.</returns>
        public override Object GetValueAsObject()
        {
            return valueField;
        }

        /// <summary>
        /// Accepts a IPropertyVisitor instance and on it invokes the visit operation corresponding to this property type. 
        /// </summary>
        /// <param name="propertyVisitor">The propertyVisitor, which visit operation will be invoked on this object.</param>
        public override void accept(IPropertyVisitor propertyVisitor)
        {
            propertyVisitor.visit(this);
        }

        public override String GetValueAsString()
        {
            // A null Value gives an empty string here, because that is what ToString returns for
            // an empty nullable.
            return Value.ToString();
        }

        public override Property Clone()
        {
            DateProperty clonedProp = new DateProperty(this.Name, this.Value);
            clonedProp.IsTransient = this.IsTransient;
            // Only the name and the transient flag are copied; a single-value property has no
            // value actions to carry over.
            return clonedProp;
        }

    #endregion

    }
}
