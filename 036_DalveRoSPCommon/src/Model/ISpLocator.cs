/*
 * Locates a resource by absolute URL, absolute path and name, and derives candidate web URLs from
 * a starting URL.
 */
using System.Collections.Generic;

namespace DalveRo.SP.Common.Model
{
    public interface ISpLocator
    {
        string AbsoluteUrl { get; }
        string AbsolutePath { get; }
        string Name { get; }
        IEnumerable<string> CreateWebUrlCandidates(string startWebUrl);
    }
}
