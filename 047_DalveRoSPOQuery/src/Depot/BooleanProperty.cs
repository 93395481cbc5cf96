/*
 * Wraps a nullable boolean field value, keeping the loaded value and a pending new one; updates
 * mark the property changed, write the pending value to a list item, and commit makes it current.
 */
using Microsoft.SharePoint.Client;
using DalveRo.Log;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Depot
{
	internal sealed class BooleanProperty : Property, IProperty
	{
		private bool? fValue;
		private bool? fNewValue;

		public BooleanProperty(object value, IField field)
			: base(field)
		{
			fValue = null;
			if (value is bool b)
				fValue = b;

			DisplayValue = fValue?.ToString();
		}

		private protected override void _UpdateCore(object value)
		{
			fNewValue = (bool)value;
			// Null and false count as the same value, so moving between them leaves Updated
			// untouched.
			if (!(fValue ?? false) && !(fNewValue ?? false))
				return;

			Updated = fValue != fNewValue;
		}

		private protected override void _UpdateCore(ListItem listItem)
		{
			listItem[InternalName] = fNewValue;
		}

		private protected override void _CommitCore()
		{
			fValue = fNewValue;
			fNewValue = null;
			DisplayValue = fValue?.ToString();
		}

		private protected override void _LogCore(IXLogger2 logger)
		{
			logger.Info($"{DisplayName}: {fValue} => {fNewValue}");
		}
	}
}
