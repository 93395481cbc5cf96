/*
 * Names the buttons the view layer can refer to, as an internal enum whose members take values
 * from zero in declaration order.
 */
namespace DalveRo.SP.View
{
    /// <summary>
    /// Inserting a member shifts every later value, so stored or cast numbers would change.
    /// </summary>
    enum AppButtonNames
    {
        ButtonAccept, ButtonCancel, ButtonHelp,
        ButtonEdit, ButtonView, ButtonChangeView, ButtonFilterView, ButtonSettings,
        ButtonClear,
        ButtonTrash, ButtonRemove, ButtonAdd, ButtonAddFolder, ButtonMore,
        ButtonBack, ButtonForward, ButtonSave, ButtonHome,
        ButtonUpload, ButtonDownload, ButtonSearch, ButtonShowAll, ButtonReset,
    }
}
