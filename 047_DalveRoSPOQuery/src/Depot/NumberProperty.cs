/*
 * Keeps a decimal column's current value beside a staged new one. _UpdateCore stages and compares
 * it, the ListItem overload writes it, and _CommitCore promotes it and refreshes DisplayValue.
 */
using Microsoft.SharePoint.Client;

using DalveRo.Log;

using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;


namespace DalveRo.SPO.Query.Depot {
  internal sealed class NumberProperty : Property, IProperty {
    // PROPERTY VALUE
    private decimal? fValue;
    private decimal? fNewValue;


    // CTOR
    public NumberProperty(object value, IField field) : base(field) {
      fValue = null;

      // Parses the value's text under the current culture. Unparsable text leaves the value null
      // and DisplayValue unset.
      if (value != null && decimal.TryParse(value.ToString(), out var num)) {
        fValue       = num;
        DisplayValue = fValue.ToString();
      }
    }


    public NumberProperty(decimal num, IField field) : base(field) {
      fValue       = num;
      DisplayValue = fValue.ToString();
    }



    #region Property member

    private protected override void _UpdateCore(object value) {
      // A null argument keeps any previously staged value. The unboxing cast throws unless the
      // value is a boxed decimal.
      if (value != null) { fNewValue = (decimal) value; }
      Updated = fValue != fNewValue;
    }


    private protected override void _UpdateCore(ListItem listItem) {
      // The staged value is written as-is, so a null fNewValue clears the column.
      listItem[InternalName] = fNewValue;
    }


    private protected override void _CommitCore() {
      fValue       = fNewValue;
      fNewValue    = null;
      DisplayValue = fValue?.ToString();
    }


    private protected override void _LogCore(IXLogger2 logger) {
      logger.Info($"{DisplayName}: {fValue} => {fNewValue}");
    }
    #endregion
  }
}
