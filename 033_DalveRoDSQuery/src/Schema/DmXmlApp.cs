/*
 * Holds one XML application record: the data constructor copies five named CMS attributes into
 * settable properties, and the parameterless one leaves all five null.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Schema
{
  internal sealed class DmXmlApp : IDfXmlApp
  {
    public DmXmlApp() { }

    public DmXmlApp(ICmsData data)
    {
      Name = data.Get("object_name");
      Title = data.Get("title");
      Subject = data.Get("subject");
      PublicId = data.Get("dtd_public_id");
      SystemId = data.Get("dtd_system_id");
    }

    public string Name { get; set; }

    public string Title { get; set; }

    public string Subject { get; set; }

    public string PublicId { get; set; }

    public string SystemId { get; set; }
  }
}
