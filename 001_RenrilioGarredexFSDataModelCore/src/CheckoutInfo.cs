using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    /// <summary>
    /// Check-out state the version control service returns for an object. Only the service signatures use it, so it carries no members here.
    /// </summary>
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class CheckoutInfo
    {
    }
}
