using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// Property that holds string values.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class StringProperty : Property
    {

        #region Private Members

        private string valueField;

        [XmlElement("Value")]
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
        #endregion

        #region Public Methods

        public StringProperty()
        {
        }
        /// <summary>
        /// Constructs a new StringProperty with the specified name and string value.
        /// </summary>
	/// <param name="name">The property name.</param>
	/// <param name="value">The property value.</param>
        public StringProperty(String name, String value)
            : base(name)
        {
            valueField = value;
        }

        public override String GetValueAsString()
        {
            // Unlike other property types, a null value returns null here instead of throwing.
            return valueField;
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

        public override Property Clone()
        {
            // Strings cannot be changed, so sharing the value with the clone is harmless.
            StringProperty returnProp = new StringProperty(Name, valueField);
            returnProp.IsTransient = IsTransient;
            return returnProp;
        }

    #endregion
    }
}
