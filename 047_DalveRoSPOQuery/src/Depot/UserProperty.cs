/*
 * Holds a person field value, one LookupItem for single-value fields or a list for multi-value
 * fields, with staged copies for pending changes. The constructor reads SharePoint FieldUserValue
 * data. Updates arrive as NamedValue items, are compared by lookup id, and are written back as
 * FieldUserValue objects that carry only the id. _CommitCore makes the staged values current and
 * recomputes ValueKeys and DisplayValue through _Setup. _LogCore reports the old display against
 * the new one.
 */
using System.Collections.Generic;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Log;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;

using static System.Array;
using static System.Linq.Enumerable;

namespace DalveRo.SPO.Query.Depot
{
    // Multiple : fValues  : IEnumerable-LookupItem
    // Single   : fValue   : LookupItem
    sealed class UserProperty : Property, IProperty
    {
        private LookupItem fValue;
        private IEnumerable<LookupItem> fValues;
        private LookupItem fNewValue;
        private IEnumerable<LookupItem> fNewValues;

        public UserProperty (object value, IField field) 
            : base(field)
        {
            _Setup(value);
        }

        private void _Setup(object value)
        {
            // Values of any other type leave both the single and the list field unset.
            switch (value)
            {
                case FieldUserValue[] values:
                    fValues = values
                                    .Select(kv => new LookupItem(kv.LookupId, kv.LookupValue))
                                    .ToArray();
                    break;
                case FieldUserValue kv:
                    fValue = new LookupItem(kv.LookupId, kv.LookupValue);
                    break;
            }

            _Setup();
        }

        private void _Setup()
        {
            // Without a field, the property is treated as single-valued.
            Multiple = Field?.Multiple == true;
            if (Multiple)
            {
                // Keys and display are assigned only when a value exists, so anything that needs
                // them cleared must do that first, as _CommitCore does.
                if (fValues != null)
                {
                    ValueKeys    = fValues.Select(kv => kv.LookupId.ToString()).ToArray();
                    DisplayValue = fValues.Select(v => v.Display).JoinAll(";");
                }
            }
            else if (fValue != null)
            {
                ValueKeys    = new[] {fValue.LookupId.ToString()};
                DisplayValue = fValue.Display;
            }
        }

        private protected override void _UpdateCore(object value)
        {
            if (value == null)
            {
                fNewValue  = null;
                fNewValues = null;
                // Clearing counts as a change only when something was set: a single value or a
                // non-empty list.
                Updated    = fValue != null
                             || fValues?.IsEmpty() == false;
                return;
            }

            // The branch is chosen by the input's shape, not by Multiple, and each branch sets
            // only its own staged field.
            switch (value)
            {
                case IEnumerable<NamedValue> kvs:
                    fNewValues = kvs.Select(kv => new LookupItem(kv.Name, kv.Value)).ToArray();
                    Updated = fValues == null
                              || !fValues.DeepEquals(fNewValues);
                    break;
                case NamedValue kv:
                    fNewValue = new LookupItem(kv.Name, kv.Value);
                    // Single values compare by lookup id only, so a new display name with the same
                    // id is not a change.
                    Updated = fValue == null
                              || fValue.LookupId != fNewValue.LookupId;
                    break;
            }
        }

        private protected override void _UpdateCore(ListItem listItem)
        {
            // The form of the write follows Multiple, not which staged field holds data.
            if (Multiple)
            {
                if (fNewValues == null || fNewValues.IsEmpty())
                {
                    listItem[InternalName] = null;
                    return;
                }

                // Entries with an id of 0 or less are skipped. For example, staged ids 0, 5 and 7
                // write users 5 and 7, and a list of only such ids clears the field.
                var lkps = fNewValues
                                  .Where(v => v.LookupId > 0)
                                  .Select(v => new FieldUserValue {LookupId = v.LookupId});

                listItem[InternalName] = !lkps.IsEmpty()
                                             ? lkps.ToArray()
                                             : null;
            }
            else
            {
                // An id of 0 clears the field, the same as a missing value.
                if (fNewValue == null || fNewValue.LookupId == 0)
                {
                    listItem[InternalName] = null;
                    return;
                }
                listItem[InternalName] = new FieldUserValue {LookupId = fNewValue.LookupId};
            }
        }

        private protected override void _CommitCore()
        {
            fValue     = fNewValue;
            fValues    = fNewValues;
            fNewValue  = null;
            fNewValues = null;
            // Reset first, because _Setup leaves keys and display untouched when the new value is
            // null and would otherwise keep the old ones.
            ValueKeys    = new string[0];
            DisplayValue = null;
            _Setup();
        }

        private protected override void _LogCore(IXLogger2 logger)
        {
            if (Multiple)
            {
                // The multi-value log lists the staged display names, joined with semicolons.
                var names = fNewValues
                            ?.Select(v => v.Display)
                            .ToArray();
                var valueStr = names.JoinAll(";");
                logger.Info($"{DisplayName}: {DisplayValue} => {valueStr}");
            }
            else
            {
                logger.Info($"{DisplayName}: {DisplayValue} => {fNewValue?.Display}");
            }
        }
    }

}
