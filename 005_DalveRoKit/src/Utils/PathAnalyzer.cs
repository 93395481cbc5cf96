/*
 * From a set of file paths, keeps only those not reached by reference from another file in the
 * set. Files with an .xml, .dita or .ditamap extension are loaded, elements that carry any
 * configured reference attribute are found by XPath, and each reference is resolved against the
 * file's folder and followed recursively. Any other input whose normalized path is among those
 * reached is marked as ignored. SetRefAttrNames must be called first; without names nothing is
 * followed, and every input file that exists is returned.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

#endregion

namespace DalveRo.Kit.Utils
{
  /// <summary>
  /// Provides tools to analyze the paths of file-paths.
  /// </summary>
  public sealed class PathAnalyzer
  {
    #region Members

    /// <summary>
    /// Per-call state, cleared by _Reset; the attribute names and the XPath stay set across calls.
    /// </summary>
    private readonly List<PathItem> fPathItems = new List<PathItem>();
    private readonly List<string> fDones = new List<string>();
    private readonly List<string> fRefAttrNames = new List<string>();
    private string fRefElemXPath = string.Empty;

    #endregion

    #region Private methods

    /// <summary>
    /// Example: the relative path "Sub/A%20B.XML" stays as it is, is unescaped and lowercased, and
    /// becomes "sub\a b.xml" with a backslash separator; lowercasing makes later matching ignore
    /// case.
    /// </summary>
    private static string _Normalize(string path)
    {
      string absPath;

      try
      {
        Uri uri = new Uri(path, UriKind.RelativeOrAbsolute);
        absPath = uri.IsAbsoluteUri ? (uri.IsUnc ? "//" + uri.Host + uri.AbsolutePath : uri.AbsolutePath) : path;
      }
      catch (Exception)
      {
        absPath = path;
      }

      return Uri.UnescapeDataString(absPath)
        .ToLowerInvariant()
        .Replace('/', Path.DirectorySeparatorChar);
    }

    private static string _CreateXPath(IList<string> attrs)
    {
      if (attrs.Count == 0)
        return string.Empty;

      string part = $"//*[@{attrs[0]}";

      for (int a = 1; a < attrs.Count; a++)
        part += $" | @{attrs[a]}";

      return $"{part}]";
    }

    /// <summary>
    /// The comparison is case-sensitive, so only lowercase extensions match.
    /// </summary>
    private static bool _HasXmlFileExt(string path)
    {
      string ext = Path.GetExtension(path).Replace(".", "");

      return ext == "xml" || ext == "dita" || ext == "ditamap";
    }

    private static bool _HasWebScheme(string path)
    {
      return
        path.StartsWith("http:") ||
        path.StartsWith("https:") ||
        path.StartsWith("www.");
    }

    /// <summary>
    /// Example: base "c:\docs\maps" and "../topics/t.dita" combine and then resolve to
    /// "c:\docs\topics\t.dita".
    /// </summary>
    private static string _ToFullPath(string relativePath, string basePath)
    {
      var relPath = _Normalize(relativePath);

      return Path.GetFullPath(Path.Combine(basePath, relPath));
    }

    #endregion

    #region Public methods

    /// <summary>
    /// A null argument leaves no names, and the XPath becomes empty.
    /// </summary>
    public void SetRefAttrNames(IEnumerable<string> attrs)
    {
      fRefAttrNames.Clear();

      if (attrs != null)
        fRefAttrNames.AddRange(attrs);

      fRefElemXPath = _CreateXPath(fRefAttrNames.ToArray());
    }

    public IEnumerable<string> Consolidate(string path) => Consolidate(new[] { path });

    public IEnumerable<string> Consolidate(IEnumerable<string> paths)
    {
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
      fPathItems.AddRange(paths
        .Select(p => new PathItem(p)));
    }

    private void _Process()
    {
      fPathItems
        .ForEach(_Process);
    }

    /// <summary>
    /// Items are expanded in input order, so when A and B refer to each other, A is processed
    /// first, B gets marked ignored and is then skipped, and A is kept.
    /// </summary>
    private void _Process(PathItem pi)
    {
      if (pi.Ignored)
        return;

      List<string> covered = new List<string>();

      _Process(pi.Path, covered);
      _Filter(pi, covered);
    }

    private void _Process(string path, IList<string> covered)
    {
      covered.Add(path);

      // fDones is shared by all items in one call, so each file is read once and cycles stop. A
      // file already reached from an earlier item still counts as covered, but is not read again.
      if (fDones.Contains(path))
        return;

      fDones.Add(path);

      if (_HasXmlFileExt(path))
        _ProcessXmlFile(path, covered);
    }

    /// <summary>
    /// Any failure to load or walk the file is caught, so that file adds no references.
    /// </summary>
    private void _ProcessXmlFile(string path, IList<string> covered)
    {
      try
      {
        XDocument doc = _Load(path);

        if (doc != null)
        {
          var baseDir = Path.GetDirectoryName(path);

          _Process(doc, covered, baseDir);
        }
      }
      catch (Exception)
      {

      }
    }

    private void _Process(XDocument doc, IList<string> covered, string baseDir)
    {
      if (string.IsNullOrEmpty(fRefElemXPath))
        return;

      foreach (XElement anyElem in doc.XPathSelectElements(fRefElemXPath))
      {
        foreach (string attrName in fRefAttrNames)
        {
          // Each configured attribute is tried on each element, so one element can yield several
          // references.
          string refPath = _Resolve(anyElem, attrName, baseDir);

          if (!string.IsNullOrEmpty(refPath))
            _Process(_Normalize(refPath), covered);
        }
      }
    }

    private string _Resolve(XElement link, string attr, string baseDir)
    {
      string xref = link.Attribute(attr)?.Value?.Trim();

      if (string.IsNullOrEmpty(xref))
        return null;

      // Text after '#' is a fragment, so "t.dita#id" resolves to "t.dita".
      string filePath = xref.Split(new[] { '#' })[0];

      if (!Path.IsPathRooted(filePath) && !filePath.StartsWith("file://"))
      {
        if (_HasWebScheme(filePath))
          return null;

        filePath = _ToFullPath(filePath, baseDir);
      }

      return filePath;
    }

    private void _Filter(PathItem pi, IList<string> covered)
    {
      fPathItems.ForEach(item =>
      {
        // Equals here is reference equality, so another input with the same normalized path counts
        // as covered and gets ignored.
        if (!Equals(pi, item) && covered.Contains(item.Path))
          item.Ignore();
      });
    }

    private IEnumerable<string> _Collect()
    {
      // The original input strings are returned, in input order.
      return fPathItems
               .Where(pi => !pi.Ignored)
               .Select(pi => pi.Value)
               .ToArray();
    }

    private void _Reset()
    {
      fPathItems.Clear();
      fDones.Clear();
    }

    private XDocument _Load(string filePath)
    {
      return XDocument.Load(filePath);
    }

    #endregion

    #region Nested classes

    /// <summary>
    /// Value keeps the caller's string and Path holds the normalized form used for matching; a file
    /// that does not exist is ignored from the start.
    /// </summary>
    private class PathItem
    {
      public PathItem(string path)
      {
        Value = path;
        Path = _Normalize(path);

        if (!File.Exists(path))
          Ignore();
      }

      public string Value { get; private set; }
      public string Path { get; private set; }
      public bool Ignored { get; private set; }

      public void Ignore()
      {
        Ignored = true;
      }
    }

    #endregion
  }
}
