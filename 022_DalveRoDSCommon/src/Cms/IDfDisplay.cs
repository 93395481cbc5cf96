/*
 * Describes a named, labelled display section, listing primary names, secondary names and
 * separators.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Cms
{
    public interface IDfDisplay
    {
        string Name { get; }
        string Label { get; }
        IEnumerable<string> PrimaryNames { get; }
        IEnumerable<string> SecondaryNames { get; }
        IEnumerable<string> Separators { get; }
    }
}
