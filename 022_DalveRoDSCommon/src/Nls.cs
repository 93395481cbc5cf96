/*
 * Looks up localized texts by key from the *.txt files in a folder, loaded once in the
 * constructor, and formats them with one or two arguments.
 */
using System.Collections.Generic;
using DalveRo.Kit.Extensions;


namespace DalveRo.DS.Common
{
    internal sealed class Nls : INls
    {
        private Dictionary<string, string> fStrings = new Dictionary<string, string>();
        private string fPath;


        public Nls(string path)
        {
            fPath = path;
            _Initialize();
        }


        public string this[string key]
        {
            get { return _FindText(key); }
        }
        public string Emplace(string key, string s1)
        {
            // The argument fills {0}; for a missing key the fallback text has no placeholder, so
            // the argument is dropped.
            return string.Format(_FindText(key), s1);
        }
        public string Emplace2(string key, string s1, string s2)
        {
            return string.Format(_FindText(key), s1, s2);
        }
        public string MenuName(string key)
        {
            return this["Menu_" + key];
        }


        private void _Initialize()
        {
            fStrings.AddPropertiesFromDirectoryWithFilePrefix(fPath, "*.txt");
        }
        private string _FindText(string key)
        {
            string text;
            if (!fStrings.TryGetValue(key, out text))
            {
                // A missing key shows as "__key__", so an absent MenuName("Open") gives
                // "__Menu_Open__".
                text = string.Format("__{0}__", key);
            }
            return text;
        }
    }
}
