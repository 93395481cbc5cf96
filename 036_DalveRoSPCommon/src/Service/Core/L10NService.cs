/*
 * Loads all localized text at construction from the host's L10N directory into one dictionary. It
 * serves that text by key, by string name or by search-result container id. Lookups never fail: a
 * missing name comes back wrapped in double underscores, so untranslated keys stay visible in the
 * UI. The Emplace methods use the looked-up text as a composite format string.
 */
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Model;
using System;

namespace DalveRo.SP.Common.Service.Core
{
    internal sealed class L10NService : IL10NService
    {
        private readonly System.Collections.Generic.IDictionary<string, string> fText = new System.Collections.Generic.Dictionary<string, string>();
        private readonly string fL10NDir;
        private readonly IXLogger fLogger;

        public L10NService(IHostService hostService, IXLogger logger)
        {
            if (hostService == null)
                throw new ArgumentNullException("hostService");
            if (logger == null)
                throw new ArgumentNullException("logger");

            fL10NDir = hostService.L10NDir;
            fLogger = logger;
            _LoadText();
        }

        #region IL10NService Members

        public string this[NlsKey nlsKey]
        {
            get
            {
                return _FindText(nlsKey);
            }
        }

        public string this[string nlsName]
        {
            get { return _FindText(nlsName); }
        }

        /// <summary>
        /// Maps the four search-result containers to their title texts. Any other value returns an
        /// empty string, not the underscore marker.
        /// </summary>
        public string this[SearchResultHostId containerId]
        {
            get
            {
                switch (containerId)
                {
                    case SearchResultHostId.Container1:
                        return this[NlsKey.FindResults1];
                    case SearchResultHostId.Container2:
                        return this[NlsKey.FindResults2];
                    case SearchResultHostId.Container3:
                        return this[NlsKey.FindResults3];
                    case SearchResultHostId.Container4:
                        return this[NlsKey.FindResults4];
                    default:
                        return string.Empty;
                }
            }
        }

        public string Emplace(NlsKey nlsKey, string s1)
        {
            // For example, text "Deleted {0}" with s1 "a.doc" gives "Deleted a.doc". A missing key
            // yields the marker, which has no placeholder, so s1 is dropped. A text that uses {1}
            // here throws FormatException.
            return string.Format(_FindText(nlsKey), s1);
        }

        public string Emplace2(NlsKey nlsKey, string s1, string s2)
        {
            return string.Format(_FindText(nlsKey), s1, s2);
        }
        
        #endregion

        private void _LoadText()
        {
            // The .txt files go through the file-prefix loader and the .msg files through the
            // plain directory loader, in that order; how keys are named and how duplicates resolve
            // depends on those extension methods.
            fText.AddPropertiesFromDirectoryWithFilePrefix(fL10NDir, "*.txt");
            fText.AddPropertiesFromDirectory(fL10NDir, "*.msg");
        }

        private string _FindText(NlsKey nlsKey)
        {
            return _FindText(nlsKey.ToString());
        }

        private string _FindText(string nlsName)
        {
            string s;
            if (!fText.TryGetValue(nlsName, out s))
                s = string.Format("__{0}__", nlsName);
            return s;
        }
    }
}
