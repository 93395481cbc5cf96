/*
 * Stores a list of nullable booleans, where null marks an entry without a value. It supplies the
 * value access, string form, visitor dispatch and cloning that the array base class leaves open.
 * The Values getter and GetValuesAsList both create the list on demand and hand out the live list,
 * whereas GetValues and the constructor work on copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{	
	[XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
	public class BooleanArrayProperty : ArrayProperty<Boolean?>
	{
		private List<Boolean?> valuesField;

		[XmlElement("Values", IsNullable=true)]
		public List<Boolean?> Values
		{
			set { valuesField = value; }
			get
			{
				if(valuesField == null)
				{
					valuesField = new List<Boolean?>();
				}
				return valuesField;
			}
		}

		public BooleanArrayProperty()
			: base()
		{
		}

		public BooleanArrayProperty(String name, params Boolean?[] values)
			: base(name)
		{
			// The params array is copied into a new list, so later changes to the caller's array
			// do not reach the property.
			this.valuesField = new List<Boolean?>(values);
		}

		public Boolean?[] GetValues()
		{
			return valuesField == null
				? new Boolean?[] { }
				: valuesField.ToArray();
		}

		public override List<Boolean?> GetValuesAsList()
		{
			if (this.valuesField == null)
			{
				valuesField = new List<Boolean?>();
			}
			return this.valuesField;
		}

		public void SetValues(Boolean?[] values)
		{
			this.valuesField = new List<Boolean?>(values);
		}

		public static BooleanArrayProperty MakeProperty(String name, params Boolean?[] values)
		{
			Boolean?[] nullableValues = new Boolean?[values.Length];

			for (int i = 0; i < values.Length; i++)
			{
				nullableValues[i] = values[i];
			}

			return new BooleanArrayProperty(name, nullableValues);
		}

		public override IEnumerator IterateValuesAsObjects()
		{
			return GetValuesAsList().GetEnumerator();
		}

		public override IEnumerator IterateValuesAsStrings()
		{
			List<String> strVals = new List<String>(GetValuesAsList().Count);
			foreach (Boolean? val in this.Values)
			{
				// A null entry stays null in the string sequence, and others give "True" or
				// "False". The base join therefore turns true, null into "; True; ".
				strVals.Add(val.HasValue ? GetValueAsString(val.Value) : null);
			}
			return strVals.GetEnumerator();
		}

		private String GetValueAsString(Boolean value)
		{
			return value.ToString();
		}

		public override Object GetValueAsObject()
		{
			// Returns the stored list itself, not a copy, or null if no list has been created yet.
			return valuesField;
		}

		public override void accept(IPropertyVisitor propertyVisitor)
		{
			propertyVisitor.visit(this);
		}

		public override Property Clone()
		{
			// Values and value actions go into new collections and the transient flag is carried
			// over, so the clone's lists are separate from the source's.
			BooleanArrayProperty baProp = new BooleanArrayProperty(this.Name, this.GetValues());
			baProp.IsTransient = IsTransient;
			baProp.SetValueActions(GetValueActions());

			return baProp;
		}
	}
}
