using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Query.Search
{
    /// <summary>
    /// Builds a free-text query limited to documents under one container's path.
    /// </summary>
    internal sealed class KQLBuilder
    {
        public string Build(string kql, ICmsObject container, ISession session)
        {
            string format = "({0}) IsDocument:1 path:\"{1}\"";
            // The path is the container's URL resolved against the session's site, and the KQL is
            // passed through grouped in parentheses.
            string path = session.Site.ToUrl(container.ServerRelativeUrl);

            return string.Format(format, kql, path);
        }
    }
}
