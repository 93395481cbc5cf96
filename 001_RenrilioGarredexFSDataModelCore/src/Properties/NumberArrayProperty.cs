/*
 * Holds a named list of numbers, normalised toward the five types its XmlElement attributes map:
 * Int32, Single, Int16, Double and Int64. The constructor and the Values setter both flatten each
 * enumerable argument by one level and pass every element through ConvertDataType, so callers may
 * mix single numbers with arrays. GetValues hands out a copy, while GetValuesAsList and the Values
 * getter expose the live list. SetValues stores its array as given, with no flattening or
 * conversion. The MakeProperty helpers wrap a typed array and go through the same constructor.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// A named set of numeric values which permits an alternate serial representation.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class NumberArrayProperty : ArrayProperty<Object>
    {
    #region Private Members
        /// <summary>
        /// Stays null until a getter, the constructor or a setter creates it; GetValues treats null
        /// as empty.
        /// </summary>
        private List<Object> itemsField;

        /// <summary>
        /// The serializer picks each item's element name from its runtime type, so an Int32 item is
        /// written as Integer and a Single as Float.
        /// </summary>
        [XmlElement("Integer", typeof(Nullable<Int32>))]
        [XmlElement("Float", typeof(Nullable<Single>))]
        [XmlElement("Short", typeof(Nullable<Int16>))]
        [XmlElement("Double", typeof(Nullable<Double>))]
        [XmlElement("Long", typeof(Nullable<Int64>))]
        public List<Object> Values
        {
            get
            {
                if (itemsField == null)
                {
                    itemsField = new List<Object>();
                }
                return itemsField;
            }
            set
            {
                // Replaces the list rather than appending to it, so assigning Values discards the
                // earlier items.
                itemsField = new List<Object>();
                // Assigning null throws NullReferenceException here, after the list has already
                // been replaced by an empty one.
                foreach (Object obj in value)
                {
                    // Only one level is flattened: an element of a nested array that is itself
                    // enumerable is stored unchanged rather than opened.
                    if(obj is System.Collections.IEnumerable)
                    {
                         foreach (object arrayValue in (obj as System.Collections.IEnumerable))
                         {
                             itemsField.Add(ConvertDataType(arrayValue));
                         }
                    }
                    else
                    {
                      itemsField.Add(ConvertDataType(obj));
                    }
                }
            }
        }
    #endregion

    #region Public Methods



        public NumberArrayProperty()
        {
        }

        /// <summary>
        /// Constructs a new NumberArrayProperty with the specified name and Number values.
        /// </summary>
	/// <param name="name">The property name.</param>
	/// <param name="values">The property values.</param>
        public NumberArrayProperty(String name, params Object[] values)
            : base(name)
        {

            // Uses the same flattening as the Values setter; new NumberArrayProperty("n", 7, new
            // byte[]{1, 2}) stores three items, the Int32 values 7, 1 and 2.
            itemsField = new List<Object>();
            foreach (object _obj in values)
            {
                if(_obj is System.Collections.IEnumerable)
                {
                     foreach (object arrayValue in (_obj as System.Collections.IEnumerable))
                     {
                       itemsField.Add(ConvertDataType(arrayValue));
                     }
                }
                else
                {
                  itemsField.Add(ConvertDataType(_obj));
                }
            }
        }

        public object[] GetValues()
        {
            // ToArray returns a copy, so changing the returned array leaves the property
            // untouched.
            return (null == itemsField) ? new Object[] { } : itemsField.ToArray();
        }

        public override List<Object> GetValuesAsList()
        {
            if (null == itemsField)
            {
                itemsField = new List<Object>();
            }
            // Returns the stored list itself; edits made through it change the property and skip
            // type conversion.
            return (List<Object>)this.itemsField;
        }

        public void SetValues(object[] values)
        {
            // Values taken here skip flattening and ConvertDataType, so a Byte stays a Byte.
            this.itemsField = new List<object>(values);
        }

        /// <summary>
        /// Accepts a IPropertyVisitor instance and calls its <code>visit(NumberArrayProperty)</code> method.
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
	/// <returns>The IEnumerator of all values of the property.</returns>
        public override System.Collections.IEnumerator IterateValuesAsObjects()
        {
            return GetValuesAsList().GetEnumerator();
        }

        public override System.Collections.IEnumerator IterateValuesAsStrings()
        {
            List<String> result = new List<String>(GetValuesAsList().Count);
            foreach (object value in this.GetValues())
            {
                // A null element stays null in the string sequence.
                result.Add(value?.ToString()); 
            }
            return result.GetEnumerator();
        }

        public static NumberArrayProperty MakeProperty(String name, params Int16[] values)
        {
            Int16[] ints = new Int16[values.Length];
            int i = 0;
            for (; i < values.Length; i++)
                ints[i] = values[i];
            return new NumberArrayProperty(name, new Object[] { ints });
        }

        public static NumberArrayProperty MakeProperty(String name, params Int32[] values)
        {
            // Copies the parameters into a new array and wraps it in an Object[], so the
            // constructor sees one enumerable and flattens it; MakeProperty("n", 3, 4) stores the
            // Int32 values 3 and 4.
            Int32[] ints = new Int32[values.Length];
            int i = 0;
            for (; i < values.Length; i++)
                ints[i] = values[i];
            return new NumberArrayProperty(name, new Object[] { ints });
        }

        public static NumberArrayProperty MakeProperty(String name, params Int64[] values)
        {
            Int64[] ints = new Int64[values.Length];
            int i = 0;
            for (; i < values.Length; i++)
                ints[i] = values[i];
            return new NumberArrayProperty(name, new Object[] { ints });
        }

        public static NumberArrayProperty MakeProperty(String name, params Double[] values)
        {
            Double[] ints = new Double[values.Length];
            int i = 0;
            for (; i < values.Length; i++)
                ints[i] = values[i];
            return new NumberArrayProperty(name, new Object[] { ints });
        }

        public override Property Clone()
        {
            // GetValues is passed straight in as the params array, so each stored item runs
            // through ConvertDataType again, which leaves numbers that are already normalised as
            // they are.
            NumberArrayProperty clonedProp = new NumberArrayProperty(this.Name, this.GetValues());
            clonedProp.IsTransient = this.IsTransient;
            clonedProp.SetValueActions(GetValueActions());
            return clonedProp;
        }

        /// <summary>
        /// Maps types outside the five element types: Byte and SByte widen to Int32, and UInt16 and
        /// UInt32 widen to Int64 without loss. Any other type, including null, passes through
        /// unchanged.
        /// </summary>
        private static Object ConvertDataType(object obj)
        {
            if (obj is Byte)
            {
                obj = Convert.ToInt32((byte)obj);
            }
            else if (obj is SByte)
            {
                obj = Convert.ToInt32((sbyte)obj);
            }

            else if (obj is UInt32)
            {
                obj = Convert.ToInt64((UInt32)obj);
            }
            else if (obj is UInt16)
            {
                obj = Convert.ToInt64((UInt16)obj);
            }
            else if (obj is UInt64)
            {
                // In an unchecked context a plain cast keeps the bit pattern, so
                // 18446744073709551615 becomes -1.
                obj = (Int64)(UInt64)obj;
            }
            else if (obj is Decimal)
            {
                // Decimal narrows to Single, which keeps about seven significant digits, so
                // 1.23456789m is stored as roughly 1.234568.
                obj = Convert.ToSingle((Decimal)obj);
            }
            return obj;
        }
    #endregion
    }
}
