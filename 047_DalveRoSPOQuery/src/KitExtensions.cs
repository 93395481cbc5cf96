using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using Newtonsoft.Json;

// The Kit helpers this part calls in a form Kit does not write (Kit is not this part's to edit).
namespace DalveRo.SPO.Query.Depot
{
    internal static class KitExtensions
    {
        /// <summary>
        /// The item as a sequence of one.
        /// </summary>
        public static IEnumerable<T> Singleton<T>(this T item) => new[] { item };
    }
}

namespace DalveRo.SPO.Query.Template
{
    internal static class KitExtensions
    {
        /// <summary>
        /// Json.Read with a converter, in the extension form of path.Read&lt;T&gt;().
        /// </summary>
        public static T Read<T>(this string path, JsonConverter converter) where T : class, new() => Json.Read<T>(path, converter);
    }
}
