/*
 * Supplies the text values that the search filter matches against a PropertyItem, returning one
 * string per requested key, with an empty string for unknown keys.
 */
#region Imports

using System.Collections.Generic;
using System.Linq;

using DalveRo.Kit.Wpf.Search;

#endregion

namespace DalveRo.SPO.App.View.Metadata
{
  internal sealed class PropertyItemFilter : FilterViewModelBase
  {
    #region FilterViewModelBase

    protected override IEnumerable<string> _GetValuesCore(object obj, IEnumerable<string> keys)
    {
      var iItem = obj as PropertyItem;
      return keys.Select(key => iItem.GetData(key) ?? string.Empty).ToArray();
    }

    #endregion
  }
}
