/*
 * Base for multi-valued properties of element type T. Subclasses hold the values, while this class
 * keeps an ordered list of value actions and joins the values into one string. Each
 * Add...PropertySequence call appends exactly one value to the subclass list and one action to the
 * action list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{	
	[XmlIncludeAttribute(typeof(BooleanArrayProperty))]
	[XmlIncludeAttribute(typeof(StringArrayProperty))]
	[XmlIncludeAttribute(typeof(NumberArrayProperty))]
	[XmlIncludeAttribute(typeof(DateArrayProperty))]
	[XmlIncludeAttribute(typeof(ObjectIdArrayProperty))]
	[XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class ArrayProperty<T> : Property
	{
		private List<ValueAction> valueActionsField;

		[XmlElement("ValueActions")]
		public List<ValueAction> ValueActions
		{
			set { valueActionsField = value; }
			get
			{
				if(valueActionsField == null)
				{
					valueActionsField = new List<ValueAction>();
				}
				return valueActionsField;
			}
		}

		protected ArrayProperty()
			: base()
		{
		}

		public ArrayProperty(String name)
			: base(name)
		{
		}

		public override String GetValueAsString()
		{
			// The separator is written before every value, including the first, so the text starts
			// with it, and a null value adds nothing. Example: True, null, False gives "; True; ;
			// False".
			StringBuilder buffer = new StringBuilder(1024);
			IEnumerator enumerator = this.IterateValuesAsStrings();
			while (enumerator.MoveNext())
			{
				buffer.Append((Property.VALUE_SEPARATOR));
				buffer.Append(enumerator.Current);
			}
			return buffer.ToString();
		}

		public abstract IEnumerator IterateValuesAsObjects();

		public abstract IEnumerator IterateValuesAsStrings();

		public abstract List<T> GetValuesAsList();

		public void AddDeletePropertySequence(int index)
		{
			// A delete needs no value, but default(T) (null for a nullable T) is still appended,
			// so the values grow in step with the actions.
			T value = default(T);
			GetValuesAsList().Add(value);
			ValueActions.Add(new ValueAction(ValueActionType.DELETE, index));
		}

		public virtual void AddInsertPropertySequence(T value, int index)
		{
			GetValuesAsList().Add(value);
			ValueActions.Add(new ValueAction(ValueActionType.INSERT, index));
		}

		public virtual void AddSetPropertySequence(T value, int index)
		{
			GetValuesAsList().Add(value);
			ValueActions.Add(new ValueAction(ValueActionType.SET, index));
		}

		public virtual void AddAppendPropertySequence(T value)
		{
			GetValuesAsList().Add(value);
			// Append actions always carry index 0, whatever the list length.
			ValueActions.Add(new ValueAction(ValueActionType.APPEND, 0));
		}

		public ValueAction[] GetValueActions()
		{
			// Returns a copy, empty when no action has been recorded, without creating the list as
			// the ValueActions getter would.
			return valueActionsField == null
				? new ValueAction[]{}
				: valueActionsField.ToArray();
		}

		public void SetValueActions(params ValueAction[] valueActions)
		{
			// Copies the given array into a new list, replacing earlier actions. Calling with no
			// arguments clears them.
			this.valueActionsField = new List<ValueAction>(valueActions);
		}
	}
}
