/*
 * Key names for the images that the Images class maps to packaged PNG resources.
 */
namespace DalveRo.SPO.Common {
  public static class Image {
    public const string Logo = "logo";
    public const string Web = "web";
    public const string List = "list";
    public const string DocumentLibrary = "doclib";
    public const string DocumentSet = "docset";
  }
}
