/*
 * Keeps a lookup column's value, either one LookupItem or a set of them depending on
 * Field.Multiple. It derives ValueKeys (ids as text) and DisplayValue from the current value,
 * stages new values for comparison and for writing to a ListItem, and rebuilds the derived keys on
 * commit.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.SharePoint.Client;

using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

using DalveRo.Log;

using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;


namespace DalveRo.SPO.Query.Depot {
  internal sealed class LookupProperty : Property, IProperty {
    // PROPERTY VALUE
    private LookupItem               fValue;
    private IEnumerable<LookupItem>  fValues;
    private LookupItem               fNewValue;
    private IEnumerable<LookupItem>  fNewValues;


    // CTOR
    public LookupProperty(object value, IField field) : base(field) { _Setup(value); }

    /// <summary>
    /// Only a FieldLookupValue array or a single FieldLookupValue is understood; any other input
    /// leaves both values null.
    /// </summary>
    private void _Setup(object value) {
      if (value is FieldLookupValue[] vs) {
        fValues = vs.Select(kv => new LookupItem(kv.LookupId, kv.LookupValue)).ToArray();
      } else if (value is FieldLookupValue v) {
        fValue = new LookupItem(v.LookupId, v.LookupValue);
      }
      _Setup();
    }


    /// <summary>
    /// Only the storage that matches Multiple is read. For example, ids 3 and 7 give ValueKeys
    /// ["3","7"] and their display texts joined by ';'.
    /// </summary>
    private void _Setup() {
      Multiple = Field?.Multiple ?? false;

      if (Multiple) {
        if (fValues != null) {
          ValueKeys    = fValues.Select(kv => kv.LookupId.ToString()).ToArray();
          DisplayValue = fValues.Select(v => v.Display).JoinAll(";");
        }
      } else {
        if (fValue != null) {
          ValueKeys    = new[] { fValue.LookupId.ToString() };
          DisplayValue = fValue.Display;
        }
      }
    }



    #region Property member

    /// <summary>
    /// Inputs that are neither null, a NamedValue sequence nor a NamedValue leave the staged values
    /// and Updated untouched.
    /// </summary>
    private protected override void _UpdateCore(object value) {
      if (value == null) {
        fNewValue   = null;
        fNewValues  = null;
        // Clearing counts as an update only if something was set before.
        Updated     = fValue != null || !(fValues?.IsEmpty() ?? true);

      } else if (value is IEnumerable<NamedValue> vs) {
        fNewValues = vs.Select(kv => new LookupItem(kv.Name, kv.Value)).ToArray();
        Updated    = (fValues == null) || !fValues.DeepEquals(fNewValues);

      } else if (value is NamedValue v) {
        fNewValue = new LookupItem(v.Name, v.Value);
        // Only the id is compared, so a changed display text alone is not an update.
        Updated   = (fValue == null) || (fValue.LookupId != fNewValue.LookupId);
      }
    }


    /// <summary>
    /// Ids of zero or below are dropped. For example, staged ids [0, 5] write one FieldLookupValue
    /// with id 5, and if nothing remains the column is set to null.
    /// </summary>
    private protected override void _UpdateCore(ListItem listItem) {
      if (Multiple) {
        if (fNewValues == null || fNewValues.IsEmpty()) {
          listItem[InternalName] = null;
        } else {
          var arr = fNewValues.Where(v => v.LookupId > 0)
                              .Select(v => new FieldLookupValue { LookupId = v.LookupId });
          listItem[InternalName] = arr.IsEmpty() ? null
                                                 : arr.ToArray();
        }
      } else {
        if (fNewValue == null || fNewValue.LookupId == 0) {
          listItem[InternalName] = null;
        } else {
          listItem[InternalName] = new FieldLookupValue { LookupId = fNewValue.LookupId };
        }
      }
    }


    private protected override void _CommitCore() {
      // Both the single and the multiple staging are moved, but _Setup reads only the one matching
      // Multiple.
      var val    = fNewValue;
      var values = fNewValues;

      fValue      = val;
      fValues     = values;
      fNewValue   = null;
      fNewValues  = null;

      // Recomputes ValueKeys and DisplayValue from the committed values; if they are now null, the
      // keys and display text are cleared.
      ValueKeys    = new string[0];
      DisplayValue = null;
      _Setup();
    }


    private protected override void _LogCore(IXLogger2 logger) {
      if (Multiple) {
        var newVal = (fNewValues?.Select(v => v.Display).ToArray()).JoinAll(";");
        logger.Info($"{DisplayName}: {DisplayValue} => {newVal}");
      } else {
        logger.Info($"{DisplayName}: {DisplayValue} => {fNewValue?.Display}");
      }
    }
    #endregion
  }
}
