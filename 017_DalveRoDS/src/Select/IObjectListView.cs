/*
 * Describes an object list view: its fixed fields and its fields, whether its menu is visible, a
 * default action on one item and selection of several items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Select
{
  internal interface IObjectListView
  {
    #region Public Properties

    IList<Field> FixedFields { get; }

    IEnumerable<Field> Fields { get; }

    bool MenuVisible { get; }
    #endregion

    #region Public Methods

    void DefaultAction(object item);

    void Select(IList selectedItems);
    #endregion
  }
}
