// Stand-in for ObjectBuilder2's EnumerableExtensions (Microsoft.Practices.ObjectBuilder2, shipped with
// Unity 2), which no registry serves.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.ObjectBuilder2
{
    public static class EnumerableExtensions
    {
        public static void ForEach<TItem>(this IEnumerable<TItem> sequence, Action<TItem> action)
        {
            foreach (var item in sequence)
            {
                action(item);
            }
        }
    }
}
