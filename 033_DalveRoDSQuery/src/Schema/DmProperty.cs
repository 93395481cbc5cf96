/*
 * Turns one Garredex PropertyInfo into a flat set of IDfProperty values. Enum members such as the
 * data type and search conditions are stored as their names through Helper. The value map becomes
 * NamedValue pairs, and the value assist is kept only when the source has one. Cleanse then swaps
 * an empty value map for one shared empty array. FindOperation needs SearchOperations to have been
 * filled, either by this constructor or by a caller.
 */
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

namespace DalveRo.DS.Query.Schema
{
  using RenrilioValueAssist = Renrilio.Garredex.FS.DataModel.Core.Schema.ValueAssist;

  /// <summary>
  /// Adapts a Garredex PropertyInfo to IDfProperty; the parameterless constructor leaves every
  /// collection null until set.
  /// </summary>
  internal sealed class DmProperty : IDfProperty
  {
    public DmProperty()
    { }

    /// <summary>
    /// Every collection is copied eagerly with ToArray, so later changes to the source
    /// PropertyInfo's collections are not seen here; DefaultValues and Dependencies are the
    /// exception and keep the source's references.
    /// </summary>
    public DmProperty(PropertyInfo prop)
    {
      Name = prop.Name;
      DataType = Helper.Convert(prop.DataType);
      Label = prop.Label;
      Description = prop.Description;
      FormatPattern = prop.FormatPattern;
      HelpText = prop.HelpText;
      Length = prop.Length;
      IsArray = prop.IsArray;
      IsDynamic = prop.IsDynamic;
      IsHidden = prop.IsHidden;
      IsNotNull = prop.IsNotNull;
      IsReadOnly = prop.IsReadOnly;
      IsRequired = prop.IsRequired;
      IsSearchable = prop.IsSearchable;
      // Each Condition becomes its member name, for example Condition.NOT_EQUAL becomes
      // "NOT_EQUAL", so FindOperation compares names and not enum values.
      SearchOperations = prop.SearchOperations.Select(c => Helper.Convert(c)).ToArray();
      DefaultCondition = Helper.Convert(prop.DefaultCondition);
      DefaultValues = prop.DefaultValues;
      Dependencies = prop.Dependencies;
      RenrilioValueAssist dp = prop.ValueAssist;
      // ValueAssist stays null when the source property has no value assist.
      if (dp != null)
        ValueAssist = new DfValueAssist(dp.Values, dp.IsAllowUserValues);
      ValueMap = prop.ValueMap.Select(vi => new NamedValue(vi.Label, vi.Value)).ToArray();
      Cleanse();
    }

    // IDfProperty
    public string Name { get; set; }
    public string DataType { get; set; }
    public string Label { get; set; }
    public string Description { get; set; }
    public string FormatPattern { get; set; }
    public string HelpText { get; set; }
    public int Length { get; set; }
    public bool IsArray { get; set; }
    public bool IsDynamic { get; set; }
    public bool IsHidden { get; set; }
    public bool IsNotNull { get; set; }
    public bool IsReadOnly { get; set; }
    public bool IsRequired { get; set; }
    public bool IsSearchable { get; set; }
    public System.Collections.Generic.IEnumerable<string> SearchOperations { get; set; }
    public string DefaultCondition { get; set; }
    public System.Collections.Generic.IEnumerable<string> DefaultValues { get; set; }
    public System.Collections.Generic.IEnumerable<string> Dependencies { get; set; }
    public DfValueAssist ValueAssist { get; set; }
    public System.Collections.Generic.IEnumerable<NamedValue> ValueMap { get; set; }
    public bool FindOperation(string op)
    {
      // Plain ordinal string equality, so the match is case sensitive.
      return SearchOperations.Any(sp => sp == op);
    }

    // Cleanse this instance
    public void Cleanse()
    {
      // Lets an empty value map be replaced by the single shared instance below.
      if (ValueMap.IsEmpty())
        ValueMap = DummyValueMap;
    }

    /// <summary>
    /// One empty array shared by every property whose value map is empty.
    /// </summary>
    static System.Collections.Generic.IEnumerable<NamedValue> DummyValueMap = new NamedValue[0];
  }
}
