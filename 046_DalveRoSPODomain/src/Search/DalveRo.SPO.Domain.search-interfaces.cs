/*
 * Declares the query model. A plan holds its location, a row limit, a filter given as KQL, an XML
 * Where element or a list of conditions, and display and sort fields. Each condition binds a
 * field, a selector and one or two string values under a logic group. A search result carries
 * errors, the returned objects and a count. SelectorValue lists the comparisons, followed by
 * aliases that share earlier values.
 */
using System.Xml.Serialization;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using System.Collections.Generic;
using System.Xml;

namespace DalveRo.SPO.Domain.Search
{
    /// <summary>
    /// Filter is 0, so a default LogicGroupValue is Filter, not And or Or.
    /// </summary>
    public enum LogicGroupValue
    {
        Filter,
        And,
        Or
    }

    /// <summary>
    /// Members without an initializer are numbered from 0 in order: IsEmpty is 0, IsNotEmpty 1,
    /// Contains 2, and so on up to ContainsTextAttribute at 61. Inserting a member mid-list shifts
    /// every later number, so stored numeric values would then point at other selectors.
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
        IsFalse,

        // Selectors only the query page's value editor names; nothing builds them yet.
        SpellContains,
        NumberSpellContains,
        NumberSpellNotContains,
        CheckedContains,
        CheckedIntersect,
        CheckedContainEquals,
        CheckedIntersectEquals,
        CheckedNotContains,
        CheckedNotIntersect,
        TimeSpanContains,
        TimeSpanNotContains,
        IterationOf,
        TermsOf,
        DirectChildrenOf,
        DescendantOf,
        ListContains,
        ContainsTextElement,
        ContainsTextAttribute,

        // Other names the CAML builder and the query page use for the selectors above; saved plans
        // keep the first names.
        [XmlIgnore] IsNull = IsEmpty,
        /// <summary>
        /// EmptyValue equals ByNobody (38), not IsEmpty (0), and NotEmptyValue below equals
        /// ByAnybody (39).
        /// </summary>
        [XmlIgnore] EmptyValue = ByNobody,
        [XmlIgnore] NotNull = IsNotEmpty,
        [XmlIgnore] NotEmptyValue = ByAnybody,
        [XmlIgnore] Equal = Equals,
        /// <summary>
        /// Equal and Matches both share the value of Equals (5), so a switch over SelectorValue can
        /// list only one of the three.
        /// </summary>
        [XmlIgnore] Matches = Equals,
        [XmlIgnore] NotEqual = DoesNotEqual,
        [XmlIgnore] DoesNotMatch = DoesNotEqual,
        [XmlIgnore] StartWith = BeginsWith,
        [XmlIgnore] NotStartWith = DoesNotBeginWith,
        [XmlIgnore] EndWith = EndsWith,
        [XmlIgnore] NotEndWith = DoesNotEndWith,
        [XmlIgnore] NotContains = DoesNotContain,
        [XmlIgnore] ExistInSelecte = EqualsAnyOf,
        [XmlIgnore] MatchesAnyOf = EqualsAnyOf,
        [XmlIgnore] NotExistInSelecte = EqualsNoneOf,
        [XmlIgnore] MatchesNoneOf = EqualsNoneOf,
        [XmlIgnore] GreaterThan = IsGreaterThan,
        [XmlIgnore] GreaterEqualThan = IsGreaterThanOrEqualTo,
        [XmlIgnore] GreaterThanOrEqualToN = IsGreaterThanOrEqualTo,
        [XmlIgnore] LessThan = IsLessThan,
        [XmlIgnore] LittleThan = IsLessThan,
        [XmlIgnore] LittleEqualThan = IsLessThanOrEqualTo,
        [XmlIgnore] LessThanOrEqualToN = IsLessThanOrEqualTo,
        [XmlIgnore] NumberEqual = IsNumberEqual,
        /// <summary>
        /// IsEqualTo is the numeric IsNumberEqual (21), not Equals (5); likewise IsNotEqualTo is
        /// IsNumberNotEqual (22).
        /// </summary>
        [XmlIgnore] IsEqualTo = IsNumberEqual,
        [XmlIgnore] NumberNotEqual = IsNumberNotEqual,
        [XmlIgnore] IsNotEqualTo = IsNumberNotEqual,
        [XmlIgnore] NumberContains = EqualsAnyNumberOf,
        [XmlIgnore] NumberNotContains = EqualsNoneNumberOf,
        [XmlIgnore] Today = WithinToday,
        [XmlIgnore] Yesterday = WithinYesterday,
        [XmlIgnore] PastSevenDays = Within7Days,
        [XmlIgnore] PastThirtyDays = Within30Days,
        [XmlIgnore] LastWeek = WithinLastWeek,
        [XmlIgnore] LastMonth = WithinLastMonth,
        [XmlIgnore] IsBefore = Before,
        [XmlIgnore] IsAfter = After,
        [XmlIgnore] IsBetween = Between,
        [XmlIgnore] InRange = Between,
        [XmlIgnore] IsExactly = IsDateTimeEqual,
        [XmlIgnore] DateTimeEqual = IsDateTimeEqual,
        /// <summary>
        /// IsNot is the date selector IsDateTimeNotEqual (35), not a general negation.
        /// </summary>
        [XmlIgnore] IsNot = IsDateTimeNotEqual,
        [XmlIgnore] DateTimeNotEqual = IsDateTimeNotEqual,
        [XmlIgnore] Me = ByMe,
        [XmlIgnore] NotMe = ByOthers,
        [XmlIgnore] Author = By,
        [XmlIgnore] Contributors = ByAnyOneOf,
        [XmlIgnore] Yes = IsTrue,
        [XmlIgnore] No = IsFalse
    }

    public interface ICondition
    {
        LogicGroupValue Binder { get; }
        IQueryField Field { get; }
        SelectorValue Selector { get; }
        string Value { get; }
        string EndValue { get; }
        /// <summary>
        /// Create takes a binder, a selector and a value, but no field or end value.
        /// </summary>
        ICondition Create(LogicGroupValue binder, SelectorValue selector, string value);
    }

    /// <summary>
    /// The flags HasKQL, HasUserDefinedWhere and HasUserDefinedCaml are separate members alongside
    /// KQL, Where and Conditions.
    /// </summary>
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
        int RowLimit { get; }
        string KQL { get; }
        XmlElement Where { get; }
        IEnumerable<ICondition> Conditions { get; }
        IEnumerable<IQueryField> ConditionFields { get; }
        IEnumerable<IQueryField> DisplayFields { get; }
        IEnumerable<ISortableField> OrderFields { get; }
        bool HasUserDefinedWhere { get; }
        bool HasUserDefinedCaml { get; }
        bool HasKQL { get; }
    }

    public interface ISearchResult
    {
        IEnumerable<System.Exception> Errors { get; }
        bool HasErrors { get; }
        IEnumerable<IQueryField> DisplayFields { get; }
        IEnumerable<ISortableField> OrderFields { get; }
        IEnumerable<ICmsObject> AllObjects { get; }
        int HowMany { get; }
    }
}
