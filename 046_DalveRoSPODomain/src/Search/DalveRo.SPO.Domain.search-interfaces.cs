using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using System.Collections.Generic;
using System.Xml;

namespace DalveRo.SPO.Domain.Search
{
    /// <summary>
    /// Filter is the first value and the default, separate from the And and Or joins.
    /// </summary>
    public enum LogicGroupValue
    {
        Filter,
        And,
        Or
    }

    /// <summary>
    /// Selector groups cover text, number, date, user and boolean conditions.
    /// </summary>
    public enum SelectorValue
    {
        IsEmpty,
        IsNotEmpty,
        Contains,
        BeginsWith,
        EndsWith,
        Equals,
        ContainsAllOf,
        ContainsAnyOf,
        ContainsNoneOf,
        BeginsWithAnyOf,
        EqualsAnyOf,
        EqualsNoneOf,
        WildCard,
        DoesNotContain,
        DoesNotBeginWith,
        DoesNotEndWith,
        DoesNotEqual,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsNumberEqual,
        IsNumberNotEqual,
        EqualsAnyNumberOf,
        EqualsNoneNumberOf,
        WithinToday,
        WithinYesterday,
        Within7Days,
        Within30Days,
        WithinLastWeek,
        WithinLastMonth,
        Before,
        After,
        Between,
        IsDateTimeEqual,
        IsDateTimeNotEqual,
        ByMe,
        ByOthers,
        ByNobody,
        ByAnybody,
        By,
        ByAnyOneOf,
        IsTrue,
        IsFalse
    }

    public interface ICondition
    {
        LogicGroupValue Binder { get; }
        IQueryField Field { get; }
        SelectorValue Selector { get; }
        string Value { get; }
        /// <summary>
        /// Second bound, for selectors that take two values, such as Between.
        /// </summary>
        string EndValue { get; }
        /// <summary>
        /// Builds a new condition on the same field with the binder, selector and value given.
        /// </summary>
        ICondition Create(LogicGroupValue binder, SelectorValue selector, string value);
    }

    public interface IQueryPlan
    {
        string FilePath { get; }
        string Name { get; }
        bool IsNew { get; }
        bool IsShared { get; }
        bool IsTemplate { get; }
        string SiteUrl { get; }
        string WebUrl { get; }
        string ListId { get; }
        bool Recursive { get; }
        /// <summary>
        /// Maximum rows the query returns.
        /// </summary>
        int RowLimit { get; }
        string KQL { get; }
        XmlElement Where { get; }
        IEnumerable<ICondition> Conditions { get; }
        IEnumerable<IQueryField> ConditionFields { get; }
        IEnumerable<IQueryField> DisplayFields { get; }
        IEnumerable<ISortableField> OrderFields { get; }
        /// <summary>
        /// These flags are separate from Conditions, so a plan can carry its own where clause or
        /// CAML.
        /// </summary>
        bool HasUserDefinedWhere { get; }
        bool HasUserDefinedCaml { get; }
        /// <summary>
        /// KQL is another query form next to the Where element.
        /// </summary>
        bool HasKQL { get; }
    }

    /// <summary>
    /// Errors are collected in the result, so a search can return both objects and errors.
    /// </summary>
    public interface ISearchResult
    {
        IEnumerable<System.Exception> Errors { get; }
        bool HasErrors { get; }
        IEnumerable<IQueryField> DisplayFields { get; }
        IEnumerable<ISortableField> OrderFields { get; }
        IEnumerable<ICmsObject> AllObjects { get; }
        /// <summary>
        /// A plain count, kept apart from the AllObjects sequence.
        /// </summary>
        int HowMany { get; }
    }
}
