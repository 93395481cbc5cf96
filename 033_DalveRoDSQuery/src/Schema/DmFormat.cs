/*
 * Holds a format's name and description, copied from the "name" and "description" fields of a CMS
 * data record or set directly.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Schema
{
  internal sealed class DmFormat : IDfFormat
  {
    public DmFormat()
    { }

    public DmFormat(ICmsData data)
    {
      Name = data.Get("name");
      Description = data.Get("description");
    }

    // IDfFormat
    public string Name { get; set; }
    public string Description { get; set; }
  }
}
