using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Acl
{
    /// <summary>
    /// Names an access control list. Only the service signatures use it, so it carries no members here.
    /// </summary>
    [XmlType(Namespace = "http://acl.core.datamodel.fs.garredex.renrilio.com/")]
    public class AclIdentity
    {
    }
}
