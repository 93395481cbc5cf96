/*
 * Loads adapter settings from an XML configuration file into properties: the constructor sets
 * defaults and then reads the file, and Reload reads it again into the same instance. A file is
 * accepted only if it yields a non-empty site location. Otherwise, settings are merged in from the
 * most recently accessed other file named sharepoint.xml under the app data folder, the file is
 * saved, and it is read once more. Custom properties are matched by their name attribute and read
 * from their value attribute. Values read earlier stay in place when a later read skips them.
 */
namespace DalveRo.SP.Common.Model
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Library.Extension;
    using Library.Log;

    // SharePoint projects configuration
    // - general implementation
    //
    public sealed class SpConfig : ISpConfig
    {
        /// <summary>
        /// Defaults are set before loading so that file values replace them; if no file exists at
        /// configFilePath, the defaults remain. xmAppDataDir is used only to search for an older
        /// file to merge from.
        /// </summary>
        public SpConfig(string xmAppDataDir, string configFilePath)
        {
            fXMAppDataDir = xmAppDataDir;
            ConfigFilePath = configFilePath;

            _Initialize();
            _LoadConfiguration();
        }


        // - token path and tag names
        //
        private const string SiteLocationPath = "CRCLConfiguration/AdapterInstance/Location";
        /// <summary>
        /// Paths are resolved from the document root; each Property element names a setting in its
        /// name attribute and holds it in its value attribute.
        /// </summary>
        private const string PropertiesPath = "CRCLConfiguration/AdapterInstance/CustomProperties/Property";
        /// <summary>
        /// The search for an older configuration to merge from looks for files with this name.
        /// </summary>
        private const string ConfigFileName = "sharepoint.xml";

        private const string AttrNameName = "name";
        private const string AttrNameValue = "value";


        // ISpConfig
        //

        // - ISpConfig.ConfigFilePath
        //
        public string ConfigFilePath
        {
            get;
            private set;
        }

        // - ISpConfig.ConfigFolder
        //
        public string ConfigFolder
        {
            // For "dir/sharepoint.xml" this gives "dir".
            get {  return Path.GetDirectoryName(ConfigFilePath); }
        }

        // - ISpConfig.SiteLocation
        //
        public string SiteLocation
        {
            // Loading stores the Location text after passing it through EnsureNoEndSlash; the
            // public setter also lets callers replace it directly.
            get;
            set;
        }

        // - ISpConfig.AdapterHookType
        //
        public Type AdapterHookType
        {
            get;
            private set;
        }

        // - ISpConfig.DebugLoggingEnabled
        //
        public bool DebugLoggingEnabled
        {
            get;
            set;
        }

        // - ISpConfig.EnableLocalTime
        //
        public bool EnableLocalTime
        {
            get;
            private set;
        }

        // - ISpConfig.RemoteLockWarningEnabled
        //
        public bool RemoteLockWarningEnabled
        {
            get;
            private set;
        }

        public bool SilentCheckinMajor
        {
            // fSilentCheckinMode is lowercased on load, so a file value of "Major" makes this
            // true; while the mode is unset, both flags are false.
            get { return fSilentCheckinMode == "major"; }
        }

        public bool SilentCheckinMinor
        {
            get { return fSilentCheckinMode == "minor"; }
        }

        /// <summary>
        /// Defaults to "id_mode" and is replaced verbatim by a non-empty referenceMode value from
        /// the file.
        /// </summary>
        public string ReferenceMode
        {
            get;
            private set;
        }

        public string NixBase
        {
            get;
            private set;
        }

        public int ListBatchSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays null until the file supplies a fileNameCharSet value.
        /// </summary>
        public Regex FileNameCharSet
        {
            get;
            private set;
        }

        public string CacheFolder
        {
            get;
            private set;
        }

        // - ISpConfig.MemoryThreshold
        //
        public int MemoryThreshold
        {
            get;
            private set;
        }

        public Version ServerVersion
        {
            // The getter is private, so outside code sees the version only through IsSP2010Server.
            private get;
            set;
        }

        public bool IsSP2010Server
        {
            // True only after ServerVersion has been assigned and its major part is 14; while it
            // is null, this is false.
            get { return (ServerVersion != null && ServerVersion.Major == 14); }
        }


        // - ISpConfig.SaveProperties
        //
        public void SaveProperties()
        {
            // Reads the file fresh from disk so all other content is kept, changes only the
            // debugLoggingEnabled value attribute, and writes the whole document back; other
            // in-memory values are not saved.
            var doc = XmlExtensions.LoadXml(ConfigFilePath);

            var properties = doc.FindElementsIn(PropertiesPath);
            foreach (var property in properties)
            {
                var propName = property.AttrString(AttrNameName);
                //
                if (propName == "debugLoggingEnabled")
                {
                    property.Attribute(AttrNameValue).Value = DebugLoggingEnabled.ToString();
                }
            }

            doc.Save(ConfigFilePath);
        }

        // - ISpConfig.Reload
        //
        public void Reload()
        {
            _LoadConfiguration();
        }


        // .ctor
        // - implementation helpers
        //
        private string fXMAppDataDir;

        // - fallback mode for silentCheckinMode option
        private string fSilentCheckinMode;

        /// <summary>
        /// The class and assembly names are kept separately because AdapterHookType needs both;
        /// they are resolved together after each load.
        /// </summary>
        private string fAdapterHooksAssembly = string.Empty;
        private string fAdapterHooksClass = string.Empty;

        // .ctor - implementation helpers
        //
        private void _Initialize()
        {
            // Starting values used until the file overrides them: local time on, batches of 5000,
            // and MemoryThreshold 0 until gcThreshold is read.
            EnableLocalTime = true;
            ListBatchSize = 5000;
            ReferenceMode = "id_mode";

            MemoryThreshold = 0;
        }

        // - auto merge mechanism for specific CustomProperties
        //    NOTE. It might break the semantics of one CRCL. Beware of it.
        private void _LoadConfiguration()
        {
            // A missing file is not an error: the current values, which are the defaults on first
            // use, stay unchanged.
            if (!File.Exists(ConfigFilePath))
            {
                return;
            }
            //
            // if you can load it, then it's done.
            if (_Load())
            {
                return;
            }
            //
            // if not, it means that we probably have outdated settings.
            _Merge();
            // The result of this second read is not checked; if the merged file still lacks a site
            // location, the values from before this load remain.
            _Load();
        }

        private bool _Load()
        {
            var doc = XmlExtensions.LoadXml(ConfigFilePath);

            // Saved so that a refused file cannot wipe out a site location loaded earlier; custom
            // properties are read only after this check passes.
            var previousSiteLocation = SiteLocation;
            _LoadSiteLocation(doc);
            if (string.IsNullOrEmpty(SiteLocation))
            {
                // SiteLocation is mandatory setting
                // Please make sure if configuration is correct.
                // A refused file leaves the values loaded before it in place.
                SiteLocation = previousSiteLocation;
                return false;
            }

            _LoadCustomProperties(doc);

            return true;
        }

        private void _Merge()
        {
            // Both documents are read from disk, and the merged result overwrites the current
            // file.
            var oldDoc = XmlExtensions.LoadXml(_FindOldConfigFilePath());
            var doc = XmlExtensions.LoadXml(ConfigFilePath);
            //
            _Merge(oldDoc, doc);
            //
            doc.Save(ConfigFilePath);
        }

        private string _FindOldConfigFilePath()
        {
            // Searches the app data folder and all its subfolders for files named sharepoint.xml
            // other than the current one (compared ignoring case) and picks the most recently
            // accessed; gives null when none is found.
            return (from fp in Directory.GetFiles(fXMAppDataDir, ConfigFileName, SearchOption.AllDirectories)
                                             .Where(fp => !fp.MatchIgnoreCase(ConfigFilePath))
                    let fi = new FileInfo(fp)
                    orderby fi.LastAccessTime descending
                    select fi.FullName).FirstOrDefault();
        }


        // - sharepoint.xml Node Token spec
        //
        private static void _Merge(XNode oldDoc, XNode doc)
        {
            // If either document is null, nothing is merged.
            if (oldDoc == null || doc == null)
            {
                return;
            }

            _MergeSiteLocation(oldDoc, doc);
            _MergeCustomProperties (oldDoc, doc);
        }

        // - Site Location
        //        Merge essential properties from old configuration
        //
        private static void _MergeSiteLocation(XNode oldDoc, XNode doc)
        {
            var oldSiteLocation = oldDoc.XPathSelectElement(SiteLocationPath);
            var newSiteLocation = doc.XPathSelectElement(SiteLocationPath);
            // The old Location text replaces the new one only when both files contain the Location
            // element.
            if (oldSiteLocation != null && newSiteLocation != null)
            {
                newSiteLocation.Value = oldSiteLocation.ElemString();
            }
        }

        // - CustomProperties
        //        Merge essential properties from old configuration
        //
        private static void _MergeCustomProperties(XNode oldDoc, XNode doc)
        {
            var oldProperties = oldDoc.FindElementsIn(PropertiesPath);
            // The new properties are materialized once so each old property can be looked up by
            // name; an old property with no same-named counterpart is passed on as null and
            // skipped.
            var properties = doc.FindElementsIn(PropertiesPath).ToArray();
            //
            foreach (var oldProperty in oldProperties)
            {
                var property = properties.FirstOrDefault(p => oldProperty.SameAttrValue(p, AttrNameName));
                //
                _MergeCustomProperty(oldProperty, property);
            }
        }

        // - We only need to get back user settings, not events or delegations.
        private static void _MergeCustomProperty(XElement oldProperty, XElement property)
        {
            if (oldProperty == null || property == null)
            {
                return;
            }

            var defaultValue = _DefaultCustomPropertyValue (oldProperty.AttrString(AttrNameName));
            //
            _MergeCustomPropertyValue(oldProperty, property, defaultValue);
        }

        // - to prevent property values (user settings option) to be auto overwritten.
        private static string _DefaultCustomPropertyValue(string propName)
        {
            // Each name's shipped default tells whether an old value was customized; unknown names
            // fall back to an empty string.
            switch (propName)
            {
                case "adapterHooksAssembly":
                case "adapterHooksClassName":
                    return string.Empty;
                case "debugLoggingEnabled":
                    return "false";
                case "enableLocalTime":
                    return "true";
                case "remoteLockWarningEnabled":
                    return "false";

                case "silentCheckin":
                    return "";
                case "referenceMode":
                    return "idMode";
                case "gcThreshold":
                    return "10";
                case "listBatchSize":
                    return "5000";

                case "fileNameCharSet":
                case "cacheFolder":
                default:
                    return string.Empty;
            }
        }

        private static void _MergeCustomPropertyValue(XElement oldProperty, XElement property, string defaultValue = "")
        {
            var oldValueAttr = oldProperty.AttrString(AttrNameValue);
            var valueAttr = property.AttrString(AttrNameValue);
            //
            if (!oldValueAttr.Match(defaultValue) && valueAttr.Match(defaultValue))
            {
                property.Attribute(AttrNameValue).Value = oldValueAttr;
            }
        }

        private void _LoadSiteLocation(XNode doc)
        {
            var siteLocation = doc.XPathSelectElement(SiteLocationPath);
            if (siteLocation != null)
            {
                SiteLocation = siteLocation.ElemString().EnsureNoEndSlash();
            }
        }

        private void _LoadCustomProperties(XNode doc)
        {
            // Cleared on every load so a hook removed from the file does not survive a Reload;
            // other properties are not cleared and keep their earlier value when absent.
            fAdapterHooksAssembly = string.Empty;
            fAdapterHooksClass = string.Empty;
            //
            var properties = doc.FindElementsIn(PropertiesPath);
            foreach (var property in properties)
            {
                var propValue = property.AttrString(AttrNameValue);
                // Empty or missing values are skipped, so an empty value attribute leaves the
                // default or the earlier value in force.
                if (!string.IsNullOrEmpty(propValue))
                {
                    _LoadProperty(property, propValue);
                }
            }
            //
            AdapterHookType = fAdapterHooksClass.ToType(fAdapterHooksAssembly);
        }

        private void _LoadProperty(XElement property, string value)
        {
            // The switch compares names case-sensitively, and unknown names are ignored.
            switch (property.AttrString(AttrNameName))
            {
                case "adapterHooksAssembly":
                    fAdapterHooksAssembly = value;
                    break;
                case "adapterHooksClassName":
                    fAdapterHooksClass = value;
                    break;
                case "debugLoggingEnabled":
                    DebugLoggingEnabled = value.ToBoolean();
                    break;
                case "enableLocalTime":
                    EnableLocalTime = value.ToBoolean();
                    break;
                case "remoteLockWarningEnabled":
                    RemoteLockWarningEnabled = value.ToBoolean();
                    break;

                case "silentCheckinMode":   // NOTE. not "silentCheckin" which is for 14.0.0.2.1 build
                    // Lowercased here so SilentCheckinMajor and SilentCheckinMinor can compare
                    // against "major" and "minor".
                    fSilentCheckinMode = value.ToLower();
                    break;
                case "referenceMode":
                    ReferenceMode = value;
                    break;
                case "nixBase":
                    NixBase = value;
                    break;
                case "listBatchSize":
                    // The current value (5000 unless changed earlier) is passed to ToInt along
                    // with the text.
                    ListBatchSize = value.ToInt(ListBatchSize);
                    break;
                case "fileNameCharSet":
                    FileNameCharSet = value.ToRegex();
                    break;
                case "cacheFolder":
                    CacheFolder = value;
                    break;

                case "gcThreshold":
                    // The current MemoryThreshold (0 by default) is passed to ToInt along with the
                    // text.
                    MemoryThreshold = value.ToInt(MemoryThreshold);
                    break;
            }
        }
    }
}
