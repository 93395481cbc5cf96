/*
 * Holds a plain text field value as a current and a staged string, following the base Property
 * cycle of stage, write and commit. Non-string field values are converted with ToString. The
 * name/value constructor builds a property with no field behind it.
 */
using Microsoft.SharePoint.Client;
using DalveRo.Log;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Depot
{
    sealed class TextProperty : Property, IProperty
    {
        private string fValue;
        private string fNewValue;

        public TextProperty(string name, string value) 
            : base(null)
        {
            DisplayName = name;
            fValue      = value;
            DisplayValue = fValue;
        }

        public TextProperty(object value, IField field) 
            : base(field)
        {
            if (value is string)
                fValue = (string) value;
            else
                fValue = value?.ToString();

            DisplayValue = fValue;
        }

        private protected override void _UpdateCore(object value)
        {
            // Null, empty and non-string inputs all stage null. For example, "" against a current
            // "abc" stages null and sets Updated true.
            fNewValue = value is string
                            ? (string.IsNullOrEmpty(value as string)) // null, ""
                                   ? null
                                   : (string) value
                            : null; // valueless

            Updated  = fValue != fNewValue;
        }

        /// <summary>
        /// A staged null is written as null, which clears the field.
        /// </summary>
        private protected override void _UpdateCore(ListItem listItem)
            => listItem[InternalName] = fNewValue;

        private protected override void _CommitCore()
        {
            fValue      = fNewValue;
            fNewValue   = null;
            DisplayValue = fValue?.ToString();
        }

        private protected override void _LogCore(IXLogger2 logger)
            => logger.Info($"{DisplayName}: {fValue} => {fNewValue}");
    }
}
