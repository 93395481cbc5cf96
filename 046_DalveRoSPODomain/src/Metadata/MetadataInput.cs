/*
 * Metadata settings kept in a DataBag; PropertiesViewAll is bound to a dotted JSON key and
 * defaults to false.
 */
namespace DalveRo.SPO.Domain.Metadata {
  using Newtonsoft.Json;
  using DalveRo.Kit.Models;

  public sealed class MetadataInput : DataBag<MetadataInput> {
    public static MetadataInput Default { get { return new MetadataInput(); } }
    [JsonProperty("properties.view.all")]
    public bool PropertiesViewAll { get; set; }
  }
}
