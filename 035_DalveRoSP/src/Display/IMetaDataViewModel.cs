/*
 * Inline metadata view loaded with field values for a list id, showing either a summary or all
 * properties. When editable, edit, save, revert and cancel commands work on the editable field
 * values, and a progress view model covers loading.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Library.Feature;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Display.MetaData;

namespace DalveRo.SP.Display {

  internal interface IMetaDataViewModel : IInlineViewModel, IResetable {
    IWorkInProgressViewModel ProgressViewModel { get; }

    /// <summary>
    /// Typed by the metadata Fetch/Display enum, not the recycle bin or control panel enums of the
    /// same name.
    /// </summary>
    ViewMode ViewMode { get; }

    DisplayMode DisplayMode { get; set; }

    bool IsEditable { get; }

    bool IsEditing { get; }

    IEnumerable<IFieldValue> PropertiesSummary { get; }

    IEnumerable<IFieldValue> AllProperties { get; }

    IEnumerable<IEditableFieldValue> EditableProperties { get; }

    ICommand EditCommand { get; }

    ICommand SaveCommand { get; }

    ICommand RevertCommand { get; }

    ICommand CancelEditCommand { get; }

    void Load(IXId  listId, IXData fieldValues);
  }

}
