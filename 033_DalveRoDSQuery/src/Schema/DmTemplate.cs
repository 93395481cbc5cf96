/*
 * Holds a template object's identifiers, name, object type, content type and category, copied from
 * a CMS data record.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Schema
{
  internal sealed class DmTemplate : IDfTemplate
  {
    public DmTemplate()
    { }

    public DmTemplate(ICmsData data)
    {
      // Each property reads the record field with the matching attribute name, for example
      // r_object_id for ObjectId.
      ChronicleId = data.Get("i_chronicle_id");
      ObjectId = data.Get("r_object_id");
      Name = data.Get("object_name");
      ObjectType = data.Get("r_object_type");
      ContentType = data.Get("a_content_type");
      Category = data.Get("a_category");
    }

    // Properties
    public string ChronicleId { get; set; }
    public string ObjectId { get; set; }
    public string Name { get; set; }
    public string ObjectType { get; set; }
    public string ContentType { get; set; }
    public string Category { get; set; }
  }
}
