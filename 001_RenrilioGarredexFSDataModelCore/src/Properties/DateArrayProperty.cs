using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// A named set of DateTime values.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class DateArrayProperty : ArrayProperty<DateTime?>
    {

    #region Private Members

        /// <summary>
        /// Null until the serializer, a constructor or a getter creates it; every getter replaces
        /// null with an empty list rather than returning null.
        /// </summary>
        private List<DateTime?> valuesField;

        [XmlElement("Values", IsNullable = true)]
        public List<DateTime?> Values
        {
            get
            {
                // Lazy creation means reading Values on a new instance gives a live, empty list
                // that callers can add to.
                if (valuesField == null)
                {
                    valuesField = new List<DateTime?>();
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

        public DateTime?[] GetValues()
        {
            // Returns a copy, so changes to the array do not reach the property; when no list
            // exists it returns an empty array and creates none.
            return (null == valuesField) ? new DateTime?[] {} : valuesField.ToArray();
        }

        public override List<DateTime?> GetValuesAsList()
        {
            if (null == valuesField)
            {
                valuesField = new List<DateTime?>();
            }
            return (List<DateTime?>)this.valuesField;
        }

        public DateArrayProperty()
        {
        }

	/// <summary>
	/// Constructs a new DateArrayProperty with the specified name and daterial values.
	/// </summary>
	/// <param name="name">The property name.</param>
	/// <param name="values">The property values.</param>
        public DateArrayProperty(String name, params DateTime?[] values): base(name)
        {
            // Copies the params array, so later changes to the caller's array are not seen here.
            this.valuesField = new List<DateTime?>(values);
        }
	
	/// <summary>
	/// Accepts a IPropertyVisitor instance and calls its <code>visit(DateArrayProperty)</code> method.
	/// </summary>
	/// <param name="propertyVisitor">The visitor to be accepted.</param>
        public override void accept(IPropertyVisitor propertyVisitor)
        {
            propertyVisitor.visit(this);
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
            // This loops over the field directly; the GetValuesAsList call on the line above is
            // what creates the list when it is null.
            foreach (DateTime? value in this.valuesField)
            {
    	        result.Add(GetValueAsString(value));
            }

            return result.GetEnumerator();
  
        }


        private String GetValueAsString(DateTime? value)
        {
            if (null == value)
            {
                // Null dates stay null in the string sequence rather than becoming empty strings.
                return null;
            }
            else
            {
                // Formats with the current culture, so the text differs between machines with
                // different regional settings.
                return value.ToString();
            }
        }

        public override Property Clone()
        {
            // The values are copied through GetValues, so the clone does not share its list with
            // the original.
            DateArrayProperty clonedProp = new DateArrayProperty(this.Name, this.GetValues());
            clonedProp.IsTransient = this.IsTransient;
            // Value actions are carried over because they describe edits to this list of values.
            clonedProp.SetValueActions(GetValueActions());
            return clonedProp;
        }
    #endregion
    }
}
