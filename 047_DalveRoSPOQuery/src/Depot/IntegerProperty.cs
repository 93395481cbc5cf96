/*
 * Keeps an integer column's current value beside a staged new one. _UpdateCore stages and compares
 * it, the ListItem overload writes the staged value out, and _CommitCore makes it current.
 */
using Microsoft.SharePoint.Client;

using DalveRo.Log;

using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;


namespace DalveRo.SPO.Query.Depot {
  internal sealed class IntegerProperty : Property, IProperty {
    // PROPERTY VALUE
    private int? fValue;
    private int? fNewValue;


    // CTOR
    public IntegerProperty(object value, IField field) : base(field) {
      fValue = null;

      // Parses the value's text, so "42" gives 42, while "4.5" fails and leaves the value null
      // with DisplayValue unset.
      if (value != null && int.TryParse(value.ToString(), out var num)) {
        fValue       = num;
        DisplayValue = fValue.ToString();
      }
    }


    public IntegerProperty(int num, IField field) : base(field) {
      fValue       = num;
      DisplayValue = fValue.ToString();
    }



    #region Property member

    private protected override void _UpdateCore(object value) {
      // A null argument keeps whatever was staged before. The unboxing cast needs a boxed int and
      // throws for other boxed types such as long.
      if (value != null) { fNewValue = (int) value; }
      Updated = fValue != fNewValue;
    }


    private protected override void _UpdateCore(ListItem listItem) {
      listItem[InternalName] = fNewValue;
    }


    private protected override void _CommitCore() {
      fValue       = fNewValue;
      fNewValue    = null;
      DisplayValue = fValue?.ToString();
    }


    private protected override void _LogCore(IXLogger2 logger) {
      // _CommitCore clears fNewValue, so the logged change is only meaningful before commit.
      logger.Info($"{DisplayName}: {fValue} => {fNewValue}");
    }
    #endregion
  }
}
