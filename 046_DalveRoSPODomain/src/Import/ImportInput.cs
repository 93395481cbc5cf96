/*
 * Import settings kept in a DataBag, each bound to a dotted JSON key; resolve, overwrite and
 * check-in default to on, while modifying my files and publishing default to off.
 */
namespace DalveRo.SPO.Domain.Import {
  using Newtonsoft.Json;
  using Kit.Models;

  public sealed class ImportInput : DataBag<ImportInput> {
    /// <summary>
    /// A new instance is built on each read, so a caller can change it without affecting any other
    /// caller.
    /// </summary>
    public static ImportInput Default { get { return new ImportInput(); } }
    [JsonProperty("import.modify_myfiles.enabled")]
    public bool ModifyMyFilesEnabled { get; set; }
    [JsonProperty("import.resolve.enabled")]
    public bool ResolveEnabled { get; set; } = true;
    [JsonProperty("import.overwrite.enabled")]
    public bool OverwriteEnabled { get; set; } = true;
    [JsonProperty("import.checkin.enabled")]
    public bool CheckinEnabled { get; set; } = true;
    [JsonProperty("import.publish.enabled")]
    public bool PublishEnabled { get; set; }
    [JsonProperty("import.selected_scheme")]
    public string SelectedSchemeName { get; set; } = "";
    [JsonProperty("import.xml_link_atts")]
    public string XmlLinkAttrNames { get; set; } = "";

    /// <summary>
    /// Modifying my files depends on overwriting: overwrite false with modify true becomes both
    /// false, so values read before this call may still hold that pair.
    /// </summary>
    public void Normalize() {
      if (!OverwriteEnabled) {
        ModifyMyFilesEnabled = false;
      }
    }
  }
}
