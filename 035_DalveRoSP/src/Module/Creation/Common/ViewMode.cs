/*
 * Which creation sub-view is shown: the template selector or the folder selector.
 */
namespace DalveRo.SP.Module.Creation.Common {

  internal enum ViewMode {
    TemplateSelector,
    FolderSelector
  }

}
