/*
 * Abstract base with no members of its own; the XmlInclude of Cluster lets XmlSerializer handle a
 * Cluster wherever a Grouping is declared.
 */
using Renrilio.Garredex.FS.DataModel.Core.Query;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Cluster))]
    public abstract class Grouping
    {      
        #region Public Methods
        protected Grouping() { }
        #endregion
    }
}
