/*
 * Describes one attribute of an object type: its data type, label, description, format pattern,
 * help text, length and flags. It also gives the allowed search operations and default condition,
 * default values, dependencies, a value assist list and a name/value map. FindOperation reports
 * whether a given operation is among those offered for searching.
 */
using System.Collections.Generic;
using DalveRo.Kit.Models;

namespace DalveRo.DS.Common.Cms
{
    public interface IDfProperty
    {
        string Name { get; }
        string DataType { get; }
        string Label { get; }
        string Description { get; }
        string FormatPattern { get; }
        string HelpText { get; }
        int Length { get; }
        bool IsArray { get; }
        bool IsDynamic { get; }
        bool IsHidden { get; }
        bool IsNotNull { get; }
        bool IsReadOnly { get; }
        bool IsRequired { get; }
        bool IsSearchable { get; }
        IEnumerable<string> SearchOperations { get; }
        string DefaultCondition { get; }
        IEnumerable<string> DefaultValues { get; }
        IEnumerable<string> Dependencies { get; }
        DfValueAssist ValueAssist { get; }
        IEnumerable<NamedValue> ValueMap { get; }

        bool FindOperation(string op);
    }
}
