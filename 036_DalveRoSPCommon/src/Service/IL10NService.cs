/*
 * Localized strings looked up by NlsKey, by name or by host slot; Emplace and Emplace2 combine a
 * keyed text with one or two strings.
 */
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Service
{
    public interface IL10NService
    {
        string this[NlsKey nlsKey] { get; }
        string this[string nlsName] { get; }
        string this[SearchResultHostId containerId] { get; }
        string Emplace(NlsKey nlsKey, string s1);
        string Emplace2(NlsKey nlsKey, string s1, string s2);
    }
}
