using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// Property that holds rich text values
    /// </summary>    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    [Serializable]
    public class RichTextProperty : Property
    {
    #region Private Members

        private RichText valueField;

        [XmlElement("Value")]
        public RichText Value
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

        public RichTextProperty()
            : base()
        {
            // Rich text properties are always marked transient, including ones made by
            // deserialization and by Clone.
            IsTransient = true;
        }


        /// <summary>
        /// Constructs a new RichTextProperty with the specified name and RichText value.
        /// </summary>
	/// <param name="name">The property name.</param>
	/// <param name="value">The property value.</param>
        public RichTextProperty(String name, RichText value)
            : base(name)
        {
            Value = value;
            IsTransient = true;
        }

	public override String GetValueAsString()
        {
            // Throws when Value is null.
            return Value.GetBodyAsString();
        }

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The property value.</returns>
        public override Object GetValueAsObject()
        {
            return Value;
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
            // The RichText instance is shared with the clone, and the constructor sets the
            // transient flag.
            return new RichTextProperty(this.Name, this.Value);
        }

    #endregion

    }
}
