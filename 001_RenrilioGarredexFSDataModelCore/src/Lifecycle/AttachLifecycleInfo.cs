using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Lifecycle
{
    /// <summary>
    /// Which lifecycle the lifecycle service attaches to an object. Only the service signatures use it, so it carries no members here.
    /// </summary>
    [XmlType(Namespace = "http://lifecycle.core.datamodel.fs.garredex.renrilio.com/")]
    public class AttachLifecycleInfo
    {
    }
}
