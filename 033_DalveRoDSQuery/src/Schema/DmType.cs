/*
 * Holds a repository type's name and label, read from a CMS record, plus the formats that DmSchema
 * attaches to it.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Schema
{
  internal sealed class DmType : IDfType
  {
    public DmType()
    { }

    public DmType(ICmsData data)
    {
      Name = data.Get("type_name");
      Label = data.Get("label_text");
      // Starts empty so that DmSchema.Add can append formats; the parameterless constructor leaves
      // it null.
      Formats = new List<DmFormat>();
    }

    // Properties
    public string Name { get; set; }
    public string Label { get; set; }
    public IList<DmFormat> Formats { get; set; }

    public override string ToString()
    {
      // For example, Label "Document" and Name "dm_document" give "Document (dm_document)".
      return string.Format("{0} ({1})", Label, Name);
    }
  }
}
