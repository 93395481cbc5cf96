/*
 * Fills one key/value map with localized strings, using an extension method over the files
 * matching *.txt under the given path. It serves them by key, as format templates, or as dynamic
 * ExpandoObjects holding the strings under a prefix. A key that is not found comes back wrapped in
 * double underscores, so gaps stay visible instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.Kit
{
    public sealed class Nls : INls
    {
        public Nls(string path)
        {
            fPath = path;

            _Initialize();
        }

        public string this[string key] => _FindText(key);

        /// <summary>
        /// A missing key yields a placeholder with no {0}, so s1 is silently dropped.
        /// </summary>
        public string Emplace(string key, string s1)
        {
            var format = _FindText(key);

            return string.Format(format, s1);
        }

        public string Emplace2(string key, string s1, string s2)
        {
            var format = _FindText(key);

            return string.Format(format, s1, s2);
        }

        public string MenuName(string key) => this["Menu_" + key];

        public dynamic Create(string prefix, params string[] keys)
        {
            var adpfx = _AdjustPrefix(prefix);

            IDictionary<string, object> nls = new ExpandoObject();

            // With explicit keys, each key is looked up as prefix+key, so missing ones still
            // appear, holding the placeholder text.
            if (keys.IsEmpty())
                _Initialize(adpfx, nls);
            else
                _Initialize(adpfx, nls, keys);

            return nls;
        }

        public dynamic CreateBundle(params string[] prefixes)
        {
            var objs = prefixes
                .Select(prefix =>
                {
                    var p = _AdjustPrefix(prefix);

                    IDictionary<string, object> nls = new ExpandoObject();

                    _Initialize(p, nls);

                    return nls;
                }).ToArray();

            IDictionary<string, object> nls = new ExpandoObject();

            // Earlier prefixes win: a property name already taken by an earlier object is not
            // overwritten by a later one.
            foreach (var obj in objs)
            foreach (var x in obj)
                if (!nls.ContainsKey(x.Key))
                    nls.Add(x);

            return nls;
        }

        private void _Initialize()
        {
            fStrings.AddPropertiesFromDirectoryWithFilePrefix(fPath, "*.txt");
        }

        private string _FindText(string key)
        {
            string s;
            if (!fStrings.TryGetValue(key, out s))
                s = $"__{key}__";

            return s;
        }

        /// <summary>
        /// A prefix without an underscore becomes top level, e.g. "Menu" gives "Menu_". A prefix
        /// with one gets a dot, e.g. "Dlg_Open" gives "Dlg_Open.".
        /// </summary>
        private static string _AdjustPrefix(string prefix) => prefix + (prefix.Contains("_") ? "." : "_");

        private Func<string, string> _T(string prefix)
        {
            return key => this[prefix + key];
        }

        private dynamic _Initialize(string prefix, IDictionary<string, object> nls)
        {
            // With a top-level prefix, keys containing a dot belong to a nested group and are
            // skipped, so "Menu_" takes "Menu_File" but not "Menu_File.Open".
            var topLevel = prefix.EndsWith("_");

            fStrings.Keys.ForEach(key =>
            {
                if (key.StartsWith(prefix))
                {
                    if (topLevel)
                        if (key.Contains(".")) return;

                    var s = fStrings[key] ?? string.Empty;

                    // Stripping the prefix gives the property name, e.g. "Menu_File" becomes
                    // "File"; Replace removes every occurrence of the prefix, not only the leading
                    // one.
                    var k = key.Replace(prefix, "");

                    nls.Add(k, s);
                }
            });

            return nls;
        }

        private void _Initialize(string prefix, IDictionary<string, object> nls, string[] keys)
        {
            var t = _T(prefix);

            keys.ForEach(key =>
            {
                var s = t(key) ?? string.Empty;

                nls.Add(key, s);
            });
        }

        private readonly string fPath;

        private readonly Dictionary<string, string> fStrings = new Dictionary<string, string>();
    }
}
