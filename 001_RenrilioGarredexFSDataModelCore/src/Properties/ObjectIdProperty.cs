using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    [Serializable]
    public class ObjectIdProperty : Property
    {
        private ObjectId valueField;

        [XmlElement("Value")]
        public ObjectId Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }

	#region Public Methods

       public ObjectIdProperty()
       {
       }

        /// <summary>
        /// Constructs a new ObjectIdProperty with the specified name and an ObjectId value.
        /// </summary>
	/// <param name="name">The property name.</param>
	/// <param name="value">The property value.</param>
        public ObjectIdProperty(String name, ObjectId value)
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

        public override String GetValueAsString()
        {
            // Throws when Value is null.
            return Value.ToString();
        }

        public override Property Clone()
        {
            // The ObjectId reference is shared with the clone, not copied.
            ObjectIdProperty clonedProp = new ObjectIdProperty(this.Name, valueField);
            clonedProp.IsTransient = this.IsTransient;
            return clonedProp;
        }

	#endregion


    }
}
