/*
 * Phase of the metadata view: fetching values or displaying them.
 */
namespace DalveRo.SP.Display.MetaData {

  internal enum ViewMode {
    Fetch,
    Display
  }
}
