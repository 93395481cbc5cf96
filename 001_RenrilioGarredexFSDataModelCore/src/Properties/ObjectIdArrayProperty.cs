/*
 * Keeps a named list of ObjectId references for the property visitor and XML serialization. The
 * Values getter or GetValuesAsList creates the list lazily, and the constructor and SetValues
 * replace it with a copy. GetValues, GetValueAsObject and Clone read the list as a copied array.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectIdArrayProperty : ArrayProperty<ObjectId>
    {
    private List<ObjectId> valuesField;

    /// <summary>
    /// IsNullable lets a null entry in the list be written as a nil element rather than dropped.
    /// </summary>
    [XmlElement("Values", IsNullable = true)]
    public List<ObjectId> Values {
        get {
            if ((this.valuesField == null)) {
                this.valuesField = new List<ObjectId>();
            }
            return this.valuesField;
        }
        set {
            this.valuesField = value;
        }
    }
    #region Public Methods


        public ObjectIdArrayProperty()
        {
        }

        /// <param name="values">an ObjectId array</param>
        public ObjectIdArrayProperty(String name, params ObjectId[] values)
            : base(name)
        {
            // The list constructor copies the array, so later changes to the caller's array do not
            // reach the property; calling with no ids gives an empty list.
            valuesField = new List<ObjectId>(values);
        }

        public ObjectId[] GetValues()
        {
            return (null == valuesField) ? new ObjectId[] { } : valuesField.ToArray();
        }


        public override List<ObjectId> GetValuesAsList()
        {
            if (null == valuesField)
            {
                valuesField = new List<ObjectId>();
            }
            return (List<ObjectId>)this.valuesField;
        }

        public void SetValues(ObjectId[] values)
        {
            this.valuesField = new List<ObjectId>(values);
        }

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
        /// <returns>The IEnumerator of all values of the property.</returns>
        public override System.Collections.IEnumerator IterateValuesAsObjects()
        {
            return GetValuesAsList().GetEnumerator();
        }

        public override System.Collections.IEnumerator IterateValuesAsStrings()
        {
            // GetValuesAsList must run before the loop because it creates valuesField when that is
            // null; without it, the foreach below would throw on a property built by the default
            // constructor.
            List<String> result = new List<String>(GetValuesAsList().Count);
            foreach (ObjectId value in this.valuesField)
            {
                result.Add(getValueAsString(value));
            }

            return result.GetEnumerator();
        }


        private String getValueAsString(ObjectId value)
        {
            // A null ObjectId in the list stays null.
            return value?.ToString();
        }

        public override Property Clone()
        {
            // The clone gets its own list, but its ObjectId entries are the same instances as in
            // this property.
            ObjectIdArrayProperty clonedProp = new ObjectIdArrayProperty(this.Name, this.GetValues());
            clonedProp.IsTransient = this.IsTransient;
            clonedProp.SetValueActions(GetValueActions());
            return clonedProp;
        }

        #endregion
    }
}
