using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Acl
{
    /// <summary>
    /// The access control lists the access control service reads and writes. Only the service signatures use it, so it carries no members here.
    /// </summary>
    [XmlType(Namespace = "http://acl.core.datamodel.fs.garredex.renrilio.com/")]
    public class AclPackage
    {
    }
}
