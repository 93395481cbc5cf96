/*
 * Tracks a date field of a list item as a committed value and a pending one. Staging a value sets
 * Updated when it differs from the committed one, and writing to a ListItem stores the pending
 * value under the field's internal name. Committing promotes the pending value and clears its
 * slot, so the write to the ListItem must come before the commit.
 */
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Depot
{
    internal sealed class DateTimeProperty : Property, IProperty
    {
        private System.DateTime? fValue;

        private System.DateTime? fNewValue;

        /// <summary>
        /// Text that does not parse as a date leaves the value null and DisplayValue unset.
        /// </summary>
        public DateTimeProperty(object value, IField field)
            : base(field)
        {
            fValue = null;
            System.DateTime dt;
            if (value != null && System.DateTime.TryParse(value.ToString(), out dt))
            {
                fValue = dt;
                DisplayValue = fValue?.ToString();
            }
        }

        public DateTimeProperty(System.DateTime dt, IField field)
            : base(field)
        {
            fValue = dt;
            DisplayValue = fValue?.ToString();
        }

        private protected override void _UpdateCore(object value)
        {
            // Any value that is not a DateTime, a string included, stages null, and null is then
            // what gets written to the field.
            if (value is System.DateTime)
            {
                var dt = (System.DateTime)value;
                fNewValue = dt;
            }
            else
            {
                fNewValue = null;
            }

            Updated = !fValue.Match(fNewValue);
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

        /// <summary>
        /// Logged before a commit this shows the old value and then the new one; after a commit the
        /// pending side is empty.
        /// </summary>
        private protected override void _LogCore(IXLogger2 logger)
        {
            logger.Info($"{DisplayName}: {fValue} => {fNewValue}");
        }
    }
}
