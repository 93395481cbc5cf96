/*
 * Declares a template item with a name, a server-relative URL, a validity flag, matching against
 * another item and XML output.
 */
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Template
{
    public interface ITemplateItem
    {
        string Name { get; }

        string ServerRelativeUrl { get; }

        bool IsValid { get; }

        bool Match(ITemplateItem other);

        XElement Save();
    }
}
