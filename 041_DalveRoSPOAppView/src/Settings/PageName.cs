/*
 * Constant names for the settings pages, kept as strings.
 */
namespace DalveRo.SPO.App.View.Settings
{
  internal static class PageName
  {
    public const string Connect = "Connect";
    public const string WorkSet = "Workset";
    public const string Linking = "Linking";
    public const string Create = "Create";
    public const string Checkin = "Checkin";
    public const string Search = "Search";
    public const string Transfer = "Transfer";
    public const string Logging = "Logging";
    public const string DragDrop = "DragDrop";
    /// <summary>
    /// This value is "Scheme", not "Cache", so lookups must use that text; WorkSet's is "Workset".
    /// </summary>
    public const string Cache = "Scheme";
  }
}
