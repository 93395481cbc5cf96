/*
 * Exposes keyed string data, with a list of its keys, key checks, and matching against other data
 * or against a value.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;

namespace DalveRo.Library.X
{
    public interface IXData
    {
        string this[string key] { get; }
        IEnumerable<string> Keys { get; }

        bool Contains(string key);
        bool Match(IXData data);
        bool HasValue(string value, IStringMatcher matcher);
        bool HasValueContent(string key);
    }
}
