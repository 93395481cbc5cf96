/*
 * Holds a choice field value as either one string or, when the field allows several, a string
 * array, with a pending new value kept beside the current one. _Setup derives Multiple, ValueKeys
 * and DisplayValue from the current fields only; it runs at construction and again after commit,
 * so those members follow the committed state and not the pending one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Depot
{
	internal sealed class ChoiceProperty : Property, IProperty
	{
		private string fValue;
		private IEnumerable<string> fValues;
		private string fNewValue;
		private IEnumerable<string> fNewValues;

		public ChoiceProperty(object value, IField field)
			: base(field)
		{
			if (value is string[] s)
				fValues = s;
			else if (value is string)
			{
				fValue = value as string;
			}

			_Setup();
			Choices = field.Choices;
		}

		private void _Setup()
		{
			Multiple = Field?.Multiple ?? false;

			if (Multiple)
			{
				if (fValues == null)
				{
					ValueKeys = Array.Empty<string>();
					DisplayValue = String.Empty;
				}
				else
				{
					// ValueKeys and fValues share same memory
					ValueKeys = fValues;
					DisplayValue = fValues.JoinAll(";");
				}
			}
			else
			{
				if (fValue == null)
				{
					ValueKeys = Array.Empty<string>();
					DisplayValue = null;
				}
				else
				{
					// A value for which HasValue is false yields no keys but is still shown as
					// DisplayValue.
					ValueKeys = fValue.HasValue() ? new[] { fValue } : Array.Empty<string>();
					DisplayValue = fValue;
				}
			}
		}

		private protected override void _UpdateCore(object value)
		{
			if (value == null)
			{
				fNewValue = null;
				fNewValues = null;
				Updated = fValue != null || (fValues != null && !fValues.IsEmpty());
			}
			else if (value is IEnumerable<string>)
			{
				// Entries are trimmed, filtered by HasValue and deduplicated before comparing, so
				// ["a ", "a", "b"] becomes ["a", "b"]; an empty result is stored as null.
				var v = (value as IEnumerable<string>)
					.Select(s => s.Trim())
					.Where(s => s.HasValue())
					.Distinct()
					.ToArray();

				fNewValues = v.IsEmpty() ? null : v;
				Updated = fValues == null || !fValues.DeepEquals(v);
			}
			else if (value is string)
			{
				var newStr = ((string)value).Trim();
				// A trimmed string for which HasValue is false is stored as null, the same as
				// clearing the value.
				fNewValue = newStr.HasValue() ? newStr : null;
				Updated = fValue == null || fValue != fNewValue;
			}
		}

		private protected override void _UpdateCore(ListItem listItem)
		{
			if (Multiple)
				listItem[InternalName] = fNewValues;
			else
				listItem[InternalName] = fNewValue;
		}

		private protected override void _CommitCore()
		{
			// Pending values become current and are cleared, then _Setup recomputes the derived
			// members from them.
			var v1 = fNewValue;
			var v2 = fNewValues;
			fValue = v1;
			fValues = v2;
			fNewValue = null;
			fNewValues = null;
			_Setup();
		}

		private protected override void _LogCore(IXLogger2 logger)
		{
			if (Multiple)
			{
				var newValues = fNewValues.JoinAll(";");
				logger.Info($"{DisplayName}: {DisplayValue} => {newValues}");
			}
			else
			{
				logger.Info($"{DisplayName}: {DisplayValue} => {fNewValue}");
			}
		}
	}
}
