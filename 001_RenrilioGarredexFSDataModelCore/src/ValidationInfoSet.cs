using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    /// <summary>
    /// What the object service reports when it validates a data package. Only the service signatures use it, so it carries no members here.
    /// </summary>
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ValidationInfoSet
    {
    }
}
