using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// A named set of string values.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class StringArrayProperty : ArrayProperty<String>
    {

    #region Private Members

        private List<String> valuesField;

        [XmlElement("Values", IsNullable = true)]
        public List<string> Values
        {
            get
            {
                if (valuesField == null)
                {
                    valuesField = new List<String>();
                }

                return valuesField;
            }
            set
            {
                valuesField = value;
            }
        }
    #endregion

    #region Public Methods

        public string[] GetValues()
        {
            return (null == valuesField) ? new String[] { } : valuesField.ToArray();
        }

        public override List<String> GetValuesAsList()
        {
            if (null == valuesField)
            {
                valuesField = new List<String>();
            }
            return (List<String>)this.valuesField;
        }

        public void SetValues(string[] values)
        {
            // Copies the caller's array into a list the property owns.
            this.valuesField = new List<String>(values);
        }

        public StringArrayProperty()
        {
        }

	/// <summary>
	/// Constructs a new StringArrayProperty with the specified name and string values.
	/// </summary>
	/// <param name="name">The property name.</param>
	/// <param name="values">The property values.</param>
        public StringArrayProperty(String name, String[] values): base(name)
        {
            // Throws on a null array, so a null string array cannot be turned into a property.
            valuesField = new List<String>(values);
        }

	/// <summary>
	/// Returns an enumeration of all the values.
	/// </summary>
	/// <returns>ThIEnumeratorator of all values of the property.</returns>
        public override System.Collections.IEnumerator IterateValuesAsObjects()
        {
            return GetValuesAsList().GetEnumerator();
        }

        public override System.Collections.IEnumerator IterateValuesAsStrings()
        {
            List<String> result = new List<String>(GetValuesAsList().Count);
            foreach (string value in this.GetValues())
            {
                // Null strings are passed through unchanged.
                result.Add(value); 
            }

            return result.GetEnumerator();
        }

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The property value.</returns>
        public override Object GetValueAsObject()
        {
            return GetValues();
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
            // GetValues gives a copy, so the clone and the original do not share a list.
            StringArrayProperty clonedProp = new StringArrayProperty(this.Name, this.GetValues());
            clonedProp.IsTransient = this.IsTransient;
            clonedProp.SetValueActions(GetValueActions());
            return clonedProp;
        }
    #endregion
    }
}
