using System;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Library.Extension
{
    public static class UriExtensions
    {
        public static Uri Clone(this Uri uri)
        {
            return new Uri(uri.OriginalString, UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// The server root and each longer path prefix of the address, shortest first; for
        /// http://host/a/b: http://host, http://host/a, http://host/a/b.
        /// </summary>
        public static IEnumerable<string> Candidates(this Uri uri)
        {
            var root = uri.GetLeftPart(UriPartial.Authority);
            var segments = uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return Enumerable.Range(0, segments.Length + 1)
                             .Select(n => root + string.Concat(segments.Take(n).Select(s => "/" + s)))
                             .ToArray();
        }
    }
}
