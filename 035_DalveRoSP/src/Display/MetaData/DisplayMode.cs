/*
 * Whether the metadata view shows a property summary or all properties.
 */
namespace DalveRo.SP.Display.MetaData {

  internal enum DisplayMode {
    Summary,
    AllProps
  }
}
