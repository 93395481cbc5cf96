using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Vdm
{
    /// <summary>
    /// A change to the children of a virtual document. Only the service signatures use it, so it carries no members here.
    /// </summary>
    [XmlType(Namespace = "http://vdm.core.datamodel.fs.garredex.renrilio.com/")]
    public class VdmChildrenActionInfo
    {
    }
}
