/*
 * Parses a URL once and answers its unescaped URL, its local path, its last segment and its chain
 * of parent web paths. An unparsable URL makes every answer empty instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.SP.Common.Model {
    public sealed class SpLocator : ISpLocator {
        public SpLocator(string url) {
            try {
                fUri = new Uri(url);
            } catch (Exception) {
                fIsInvalid = true;
            }
        }

        public string AbsoluteUrl { get { return fIsInvalid ? string.Empty : Uri.UnescapeDataString(fUri.AbsoluteUri); } }
        public string AbsolutePath { get { return fIsInvalid ? string.Empty : fUri.LocalPath; } }
        public string Name { get { return fIsInvalid ? string.Empty : fUri.Segments.Last(); } }

        public IEnumerable<string> CreateWebUrlCandidates(string startWebUrl) {
            // Yields the candidates after startWebUrl. For ".../sites/a/b/doc.docx" with start
            // "/sites/a" that is only "/sites/a/b", and a start that matches nothing gives none.
            return fIsInvalid ? new string[0] : _WebUrlCandidates.SkipWhile(webUrl => webUrl != startWebUrl).Skip(1).ToArray();
        }

        private IEnumerable<string> _WebUrlCandidates {
            get {
                var webUrl = string.Empty;
                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (var seg in fUri.Segments) {
                    webUrl += seg;
                    if (webUrl == "/") { continue; }
                    // Stops before the full path, so the item itself is never a candidate. Each
                    // yielded prefix has its trailing slash trimmed and is unescaped.
                    if (webUrl == fUri.AbsolutePath) { yield break; }
                    yield return Uri.UnescapeDataString(webUrl.Substring(0, webUrl.Length - 1));
                }
            }
        }

        private readonly Uri fUri;
        private readonly bool fIsInvalid;
    }
}
