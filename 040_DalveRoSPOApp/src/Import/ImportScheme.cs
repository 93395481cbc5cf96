/*
 * Holds what an import needs from settings: the reference mode, the link encoder, the XML scheme
 * definitions loaded from fXmlAppPath, and the working directory. SettingsUpdated reloads the
 * encoder and the scheme definitions. Shutdown disposes the instance. The file checks decide which
 * imported files get link fixing, and the path helpers place content inside ImportDir.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Link;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.Import
{
  public sealed class ImportScheme : IDisposable
  {
    public ImportScheme(IPubSub pubsub, ISettings settings, string xmlappPath, string importDir)
    {
      fPubSub     = pubsub;
      fSettings   = settings;
      fXmlAppPath = xmlappPath;
      ImportDir   = importDir;

      _Initialize();
      _Subscribe();
    }

    /// <summary>
    /// Entries carry no dot. IsXml compares them to FileExt ignoring case, so "a.XML" matches.
    /// </summary>
    public IEnumerable<string>            XmlFileExtensions { get; set; } = new string[] { "xml" };

    public void Dispose()
    {
      fPubSub?.Purge();
      this.Nullify();
    }

    public string                         ImportDir { get; }
    public bool                           IsRelativeMode => fSettings.ReferenceMode == ReferenceMode.RelativePath;
    public bool                           IsUrlMode => fSettings.ReferenceMode == ReferenceMode.Url;
    public ILinkEncoder                   LinkEncoder { get; private set; }

    public IEnumerable<string>            XmlSchemeNames => fXmlApp.XmlSchemeNames;
    public IEnumerable<string>            XmlLinkAttNames { get; set; }

    public XmlScheme                      FindXmlScheme(string name) => fXmlApp.FindXmlScheme(name);

    /// <summary>
    /// "a.xml" and "b.md" qualify. Other extensions are left as they are.
    /// </summary>
    public bool ShouldFixLinks(string filepath)
    {
      return (IsXml(filepath) || IsMarkdown(filepath));
    }

    public bool IsXml(string filepath)
    {
      var ext = filepath.FileExt();
      return XmlFileExtensions.Any(s => s.MatchIgnoreCase(ext));
    }

    /// <summary>
    /// Unlike IsXml, this uses the invariant extension with exact comparison against the two fixed
    /// names.
    /// </summary>
    public static bool IsMarkdown(string filepath)
    {
      var ext = filepath.FileExtInvariant();
      return (ext == "md" || ext == "markdown");
    }

    public IEnumerable<XElement> FindXmlLinkElements(XDocument doc)
    {
      // XmlLinkAttNames has no initializer, so it must be assigned before this runs.
      return XmlLinkAttNames.AttributesToXPath().FindElementsIn(doc);
    }

    public void ClearCache()
    {
      // Empties the working directory used for cached content.
      ImportDir.ClearFolder();
    }

    public string GetContentPath(string filepath)
    {
      // The result lies in ImportDir and is unique there, so files with the same name don't
      // overwrite each other.
      return filepath.GetUniqueFilePath(ImportDir);
    }

    void _Initialize()
    {
      LinkEncoder   = fSettings.LinkEncoder;
      // The XML is reread on every settings update, so scheme lookups reflect the file as of the
      // last initialization.
      fXmlApp       = fXmlAppPath.XmlToObject<XmlApp>();
    }

    void _Subscribe()
    {
      fPubSub.Subscribe<SettingsUpdated>(_Handle)
             .Subscribe<Shutdown>(_Handle)
             ;
    }

    void _Handle(SettingsUpdated e) => _Initialize();
    void _Handle(Shutdown e) => Dispose();

    IPubSub fPubSub;
    XmlApp  fXmlApp;
    ISettings fSettings;
    string    fXmlAppPath;
  }
}
