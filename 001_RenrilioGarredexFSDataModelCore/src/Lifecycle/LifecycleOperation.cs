using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Lifecycle
{
    /// <summary>
    /// One lifecycle step (promote, demote, ...) the lifecycle service executes. Only the service signatures use it, so it carries no members here.
    /// </summary>
    [XmlType(Namespace = "http://lifecycle.core.datamodel.fs.garredex.renrilio.com/")]
    public class LifecycleOperation
    {
    }
}
