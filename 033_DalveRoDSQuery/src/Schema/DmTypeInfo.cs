/*
 * Turns a Garredex TypeInfo into DmProperty and DmDisplay arrays once, at construction. The
 * IDfTypeInfo members Properties, DisplaySections and InfoSection are derived from those arrays
 * and are left out of JSON, so only the Dm collections are serialized. Cleanse passes on to each
 * property.
 */
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Schema
{
  /// <summary>
  /// Wraps a Garredex TypeInfo; the interface views are rebuilt from the Dm collections on every
  /// read.
  /// </summary>
  internal sealed class DmTypeInfo : IDfTypeInfo
  {
    public DmTypeInfo()
    { }

    public DmTypeInfo(TypeInfo info)
    {
      Name = info.Name;
      Label = info.Label;
      ParentName = info.ParentName;
      Description = info.Description;
      // Each DmProperty constructor already runs its own Cleanse.
      DmProperties = info.PropertyInfos.Select(p => new DmProperty(p)).ToArray();
      DmDisplaySections = info.PropertyDisplaySections.Select(d => new DmDisplay(d)).ToArray();      
    }

    // IDfTypeInfo
    public string Name { get; set; }
    public string Label { get; set; }
    public string ParentName { get; set; }
    public string Description { get; set; }
    [JsonIgnore]
    public IEnumerable<IDfProperty> Properties { get { return DmProperties.Select(p => p).Cast<IDfProperty>().ToList(); } }

    [JsonIgnore]
    public IEnumerable<IDfDisplay> DisplaySections { get { return DmDisplaySections.Select(p => p).Cast<IDfDisplay>().ToArray(); } }

    [JsonIgnore]
    public IDfDisplay InfoSection { get { return DmDisplaySections.FirstOrDefault(d => d.Name == "dm_info"); } }
    public IDfProperty FindProperty(string name)
    {
      // A linear search through a freshly built list, with an ordinal name match; null when
      // nothing matches.
      return Properties.FirstOrDefault(p => p.Name == name);
    }

    // Product-specific properties
    public IEnumerable<DmProperty> DmProperties { get; set; }
    public IEnumerable<DmDisplay> DmDisplaySections { get; set; }

    // Cleanse this instance
    public void Cleanse()
    {
      // Needed after DmProperties is set directly or deserialized, because then the constructor's
      // per-property Cleanse has not run.
      DmProperties.ForEach(p => p.Cleanse());
    }
  }
}
