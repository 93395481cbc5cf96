/*
 * Reduces input file paths to those no other input reaches through references. Existing inputs are
 * walked in order: XML, DITA and DITA map files are loaded, attributes named by SetRefAttrNames
 * are resolved to local paths, and those files are followed in turn. Every path reached is
 * recorded as covered, and other inputs found there are marked ignored and skipped. fDones is
 * shared by all inputs of one call, so each file is parsed at most once and reference cycles end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;


namespace DalveRo.DS.Common
{
    public sealed class PathAnalyzer
    {
        /// <summary>
        /// Inputs in the order given; each keeps its original text for the result.
        /// </summary>
        private List<PathItem> fPathItems = new List<PathItem>();
        private List<string> fDones = new List<string>();
        private List<string> fRefAttrNames = new List<string>();
        /// <summary>
        /// Empty until SetRefAttrNames receives names, and while empty no references are followed.
        /// </summary>
        private string fRefElemXPath = string.Empty;


        private static string _Normalize(string path)
        {
            string itemPath;
            try
            {
                // For file URIs using the "file" scheme, the leading file:// is dropped; otherwise, the
                // host and file name are separated by a colon.

                // https://msdn.microsoft.com/en-us/library/z6c2z492(v=vs.110).aspx
                var uri = new Uri(path, UriKind.RelativeOrAbsolute);
                // "C:\Docs\A B.xml" gives "C:/Docs/A%20B.xml", UNC paths keep their host as
                // "//host/path", and relative paths pass through.
                itemPath = uri.IsAbsoluteUri ? (uri.IsUnc ? "//" + uri.Host + uri.AbsolutePath : uri.AbsolutePath) : path;
            }
            catch (Exception)
            {
                itemPath = path;
            }
            // Unescaping, lowercasing and switching to the platform separator make equal files
            // compare equal as strings, giving "c:\docs\a b.xml".
            return Uri.UnescapeDataString(itemPath)
                .ToLowerInvariant()
                .Replace('/', Path.DirectorySeparatorChar);
        }
        private static string _CreateXPath(IList<string> attrs)
        {
            if (attrs.Count == 0)
            {
                return string.Empty;
            }
            var xpath = "//*[@" + attrs[0];
            // Looks for more than 1 items after 1st item
            for (var i = 1; i < attrs.Count; i++)
            {
                xpath += " | @" + attrs[i];
            }
            return xpath + "]";
        }
        private static bool _HasXmlFileExt(string path)
        {
            // The case-sensitive comparison works because callers pass normalized, lowercase
            // paths.
            var ext = Path.GetExtension(path).Replace(".", "");
            return (ext == "xml") || (ext == "dita") || (ext == "ditamap");
        }
        private static bool _HasWebScheme(string path)
        {
            return path.StartsWith("http:")
                || path.StartsWith("https:")
                || path.StartsWith("www.");
        }
        private static string _ToFullPath(string relativePath, string basePath)
        {
            var rp = _Normalize(relativePath);
            var fp = Path.Combine(basePath, rp);
            // GetFullPath resolves "..", so "../t.dita" under "c:\docs\maps" becomes
            // "c:\docs\t.dita".
            return Path.GetFullPath(fp);
        }


        public void SetRefAttrNames(IEnumerable<string> attrs)
        {
            fRefAttrNames.Clear();
            if (attrs != null)
            {
                fRefAttrNames.AddRange(attrs);
            }
            fRefElemXPath = _CreateXPath(fRefAttrNames.ToArray());
        }
        public IEnumerable<string> Consolidate(string path)
        {
            return Consolidate(new string[] { path });
        }
        public IEnumerable<string> Consolidate(IEnumerable<string> paths)
        {
            // Items and visited paths are cleared so each call starts fresh.
            _Reset();
            return _Analyze(paths);
        }
        private IEnumerable<string> _Analyze(IEnumerable<string> paths)
        {
            _Initialize(paths);
            _Process();
            return _Collect();
        }
        private void _Initialize(IEnumerable<string> paths)
        {
            fPathItems.AddRange(paths.Select(p => new PathItem(p)));
        }
        private void _Process()
        {
            // Runs in input order, so when two inputs reference each other the earlier one
            // survives.
            fPathItems.ForEach(_Process);
        }
        private void _Process(PathItem pi)
        {
            // Skips inputs already covered by an earlier input or missing on disk.
            if (pi.Ignored)
            {
                return;
            }
            var covered = new List<string>();
            _Process(pi.Path, covered);
            // With inputs map.ditamap and topic.dita, where the map links the topic, the topic is
            // marked ignored.
            _Filter(pi, covered);
        }
        private void _Process(string path, IList<string> covered)
        {
            // To keep track of all covered item files along the way for 
            // skipping a single (full) path input item with need.
            covered.Add(path);

            if (fDones.Contains(path))
            {
                // Already traversed on relevant structure through preceding file.
                return;
            }

            // To prevent recursive pass through
            fDones.Add(path);

            if (_HasXmlFileExt(path))
            {
                _ProcessXmlFile(path, covered);
            }
        }
        private void _ProcessXmlFile(string path, IList<string> covered)
        {
            // Load or parse failures are swallowed; the file stays covered but contributes no
            // links.
            try
            {
                var doc = _Load(path);
                if (doc != null)
                {
                    var baseDir = Path.GetDirectoryName(path);
                    _Process(doc, covered, baseDir);
                }
            }
            catch (Exception )
            { }
        }
        private void _Process(XDocument doc, IList<string> covered, string baseDir)
        {
            if (string.IsNullOrEmpty(fRefElemXPath))
            {
                return;
            }
            // Each attribute name is tried on every matching element, since one element may carry
            // several.
            foreach (var link in doc.XPathSelectElements(fRefElemXPath))
            {
                foreach (var attr in fRefAttrNames)
                {
                    var ap = _Resolve(link, attr, baseDir);
                    if (string.IsNullOrEmpty(ap))
                    {
                        continue;
                    }
                    _Process(_Normalize(ap), covered);
                }
            }
        }
        private string _Resolve(XElement link, string attr, string baseDir)
        {
            var refAttr = link.Attribute(attr);
            var refVal = refAttr == null ? null : refAttr.Value;

            if (refVal == null)
            {
                return null;
            }

            // Only the part before '#' is kept, so "t.dita#s1" resolves to t.dita.
            const char hashSign = '#';
            var p = refVal.Trim();
            if (string.IsNullOrEmpty(p))
            {
                return null;
            }

            // Ignore for internal ref to current overall doc (resource)
            p = p.Split(new char[] { hashSign })[0];

            if (!Path.IsPathRooted(p) && !p.StartsWith("file://"))
            {
                if (_HasWebScheme(p))
                {
                    // Web content
                    return null;
                }

                // Make it absolute path
                p = _ToFullPath(p, baseDir);
            }
            return p;
        }
        private void _Filter(PathItem pi, IList<string> covered)
        {
            fPathItems.ForEach(item =>
            {
                // The input itself is excluded, since its own path is always the first covered
                // entry.
                if (pi != item && covered.Contains(item.Path))
                {
                    item.Ignore();
                }
            });
        }
        /// Returns consolidated file paths.
        private IEnumerable<string> _Collect()
        {
            // Returns the original, unnormalized strings of surviving inputs in input order, as an
            // array.
            return fPathItems
                .Where(pi => !pi.Ignored)
                .Select(pi => pi.Value)
                .ToArray();
        }
        private void _Reset()
        {
            // Reference attribute names are kept, so one SetRefAttrNames call serves many
            // Consolidate calls.
            fPathItems.Clear();
            fDones.Clear();
        }
        private XDocument _Load(string filePath)
        {
            // DTDs are parsed so documents with a DOCTYPE load, while the null resolver keeps
            // external DTDs and entities from being fetched.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Parse,
                XmlResolver = null
            };
            using (var reader = XmlReader.Create(filePath, settings))
            {
                return XDocument.Load(reader);
            }
        }


        // Nested classes


        private class PathItem
        {
            /// <summary>
            /// Existence is checked on the original text; a missing file is ignored at once and
            /// never traversed or returned.
            /// </summary>
            public PathItem(string path)
            {
                Value = path;
                Path = PathAnalyzer._Normalize(path);
                if (!File.Exists(path))
                {
                    Ignore();
                }
            }


            public string Value { get; private set; }           // Original without changes
            public string Path { get; private set; }            // Normalized path
            public bool Ignored { get; private set; }           // Will be ignored from relevant list


            public void Ignore()
            {
                Ignored = true;
            }
        }
    }
}
