/*
 * Collects the folder types, document types, templates and XML apps of a repository schema. Each
 * document type carries its own list of formats. Every Add method appends to a list and sets
 * IsUpdated. Reset puts in fresh empty lists but leaves IsUpdated unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Schema
{
  internal sealed class DmSchema
  {
    public DmSchema()
    {
      _Initialize();
    }

    // Flags whether the instance was updated
    public bool IsUpdated { get; set; }

    // Properties
    public IEnumerable<DmType> FolderTypes { get; private set; }
    public IEnumerable<DmType> DocumentTypes { get; private set; }
    public IEnumerable<DmTemplate> Templates { get; private set; }
    public IEnumerable<DmXmlApp> XmlApps { get; private set; }
    public IEnumerable<DmFormat> Formats(string type)
    {
      // Returns null, not an empty sequence, when no document type has that name.
      return DocumentTypes?.FirstOrDefault(dt => dt.Name == type)?.Formats;
    }

    // Reset internal state
    public void Reset()
    {
      _Initialize();
    }

    /// <summary>
    /// The cast to IList works because the setters are private and _Initialize always assigns List
    /// instances.
    /// </summary>
    public void AddFolderTypes(IEnumerable<DmType> types)
    {
      (FolderTypes as IList<DmType>).AddRange(types);
      IsUpdated = true;
    }

    public void AddDocumentTypes(IEnumerable<DmType> types)
    {
      (DocumentTypes as IList<DmType>).AddRange(types);
      IsUpdated = true;
    }

    public void Add(string objectType, IEnumerable<DmFormat> formats)
    {
      // Formats for a type name that is not loaded yet are dropped and IsUpdated stays as it was,
      // so document types must be added before their formats.
      var dt = DocumentTypes.FirstOrDefault(t => t.Name == objectType);
      if (dt != null)
      {
        dt.Formats.AddRange(formats);
        IsUpdated = true;
      }
    }

    public void Add(IEnumerable<DmTemplate> templates)
    {
      (Templates as IList<DmTemplate>).AddRange(templates);
      IsUpdated = true;
    }

    public void Add(IEnumerable<DmXmlApp> xmlapps)
    {
      (XmlApps as IList<DmXmlApp>).AddRange(xmlapps);
      IsUpdated = true;
    }

    /// <summary>
    /// Shared by the constructor and Reset, so both start from the same empty state.
    /// </summary>
    void _Initialize()
    {
      FolderTypes = new List<DmType>();
      DocumentTypes = new List<DmType>();
      Templates = new List<DmTemplate>();
      XmlApps = new List<DmXmlApp>();
    }
  }
}
