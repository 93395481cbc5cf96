/*
 * Turns a query plan into a SharePoint CAML view string, and single search conditions into CAML
 * filter fragments. BuildView joins four parts: the query (Where followed by OrderBy), the view
 * fields, a capped row limit and the recursion scope. The Where part either wraps the plan's own
 * Where XML or is built from the plan's conditions with BuildFilters, and in both cases it adds an
 * FSObjType = 0 test. BuildFilters groups conditions by their Or/And binders into Disjuncts and
 * Conjuncts, and BuildFilter maps one condition's selector to a CAML comparison. The multi-value
 * selectors split their value on ';' and feed the derived conditions back through BuildFilters.
 */
using FluentDateTime;
using JohnHolliday.Caml.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.SharePoint;
using FieldType = DalveRo.SPO.Domain.Metadata.FieldType;
using LogicGroup = DalveRo.SPO.Domain.Search.LogicGroupValue;
using Selector = DalveRo.SPO.Domain.Search.SelectorValue;

namespace DalveRo.SPO.Query.Search
{
    internal sealed partial class CamlBuilder
    {
        /// <summary>
        /// CAML value for the current user's ID, compared against user fields by the Me and NotMe
        /// selectors.
        /// </summary>
        private const string UserIdValue = "<Value Type='Integer'><UserID /></Value>";

        public string BuildView(IQueryPlan plan)
        {
            string query = _Query(plan);

            string viewFields = _ViewFields(plan);

            // The plan's row limit is clamped, so a plan asking for more rows than
            // Constants.MaxRowLimit gets exactly that constant.
            string rowLimit = CAML.RowLimit(Math.Min(plan.RowLimit, Constants.MaxRowLimit));

            // RecursiveAll makes the view also search items in subfolders, while Default keeps it
            // to the folder itself.
            CAML.Scope scope = plan.Recursive
                ? CAML.Scope.RecursiveAll
                : CAML.Scope.Default;

            return CAML.View(query + viewFields + rowLimit, scope);
        }

        /// <summary>
        /// Combines conditions so that And binds tighter than Or: each Or binder starts a new AND
        /// group, and the groups are OR-ed together. For A, B(Or), C(And) the result is A OR (B AND
        /// C). With no conditions it returns null, which _Where treats as having no condition
        /// filter.
        /// </summary>
        public static string BuildFilters(IEnumerable<ICondition> conditions)
        {
            if (conditions.IsEmpty())
                return null;

            var group = new Disjuncts();
            Conjuncts conjuncts = null;

            foreach (ICondition condi in conditions)
            {
                // The first condition always opens a group, so its own Binder is ignored and
                // conjuncts is never null at the Add.
                if (group.IsEmpty || condi.Binder == LogicGroup.Or)
                {
                    conjuncts = new Conjuncts();
                    group.Add(conjuncts);
                }

                conjuncts.Add(condi);
            }

            return group.CreateGroup().Caml;
        }

        /// <summary>
        /// Maps one condition to a CAML fragment by its selector, reading the field, the start
        /// value and, for IsBetween, the end value. A selector with no case yields null.
        /// </summary>
        public static string BuildFilter(ICondition condi)
        {
            IQueryField field = condi.Field;
            SelectorValue type = condi.Selector;
            string val = condi.Value, eval = condi.EndValue;

            switch (type)
            {
                case Selector.IsEmpty: return CAML.IsNull(_FieldRef(field));
                case Selector.IsNotEmpty: return CAML.IsNotNull(_FieldRef(field));
                case Selector.Contains: return _Contains(field, val);
                case Selector.BeginsWith: return _BeginsWith(field, val);
                case Selector.Matches: return _Matches(field, val, condi);
                case Selector.DoesNotMatch: return _DoesNotMatch(field, val, condi);
                case Selector.ContainsAllOf: return _ContainsAllOf(field, condi);
                case Selector.ContainsAnyOf: return _ContainsAnyOf(field, condi);
                case Selector.BeginsWithAnyOf: return _BeginsWithAnyOf(field, condi);
                case Selector.MatchesAnyOf: return _MatchesAnyOf(field, condi);
                case Selector.MatchesNoneOf: return _MatchesNoneOf(field, condi);
                case Selector.GreaterThan: return CAML.Gt(_FieldRef(field), _NumberString(condi));
                case Selector.GreaterThanOrEqualToN: return CAML.Geq(_FieldRef(field), _NumberString(condi));
                case Selector.LessThan: return CAML.Lt(_FieldRef(field), _NumberString(condi));
                case Selector.LessThanOrEqualToN: return CAML.Leq(_FieldRef(field), _NumberString(condi));
                case Selector.IsEqualTo: return _IsNumberEqual(field, condi);
                case Selector.IsNotEqualTo: return _IsNumberNotEqual(field, condi);
                case Selector.EqualsAnyNumberOf: return _EqualsAnyNumberOf(field, condi);
                case Selector.EqualsNoneNumberOf: return _EqualsNoneNumberOf(field, condi);
                // Date selectors compare against SharePoint's Today element with a day offset, so
                // the date is resolved when the query runs instead of being fixed when the string
                // is built.
                case Selector.Today: return CAML.Eq(_FieldRef(field), _GetDateOffsetString());
                case Selector.Yesterday: return CAML.Eq(_FieldRef(field), _GetDateOffsetString(-1));
                // The range is after today-7 and up to today inclusive, which is seven calendar
                // days counting today. PastThirtyDays works the same way.
                case Selector.PastSevenDays: return CAML.And(CAML.Gt(_FieldRef(field), _GetDateOffsetString(-7)),
                                                             CAML.Leq(_FieldRef(field), _GetDateOffsetString()));
                case Selector.PastThirtyDays: return CAML.And(CAML.Gt(_FieldRef(field), _GetDateOffsetString(-30)),
                                                              CAML.Leq(_FieldRef(field), _GetDateOffsetString()));
                case Selector.LastWeek:
                    // Takes the date one week ago and widens it to the Sunday on or before it and
                    // the Saturday after that Sunday.
                    DateTime firstDayOfLastWeek = 1.Weeks().Ago().Date;
                    DateTime sunday = firstDayOfLastWeek.DayOfWeek == DayOfWeek.Sunday ? firstDayOfLastWeek : firstDayOfLastWeek.Previous(DayOfWeek.Sunday);
                    // For example, if today is a Wednesday, one week ago is the previous
                    // Wednesday. The range then runs from the Sunday three days before that to the
                    // Saturday six days after that Sunday, with both ends inclusive.
                    DateTime saturday = sunday.AddDays(6);

                    return CAML.And(CAML.Geq(_FieldRef(field), CAML.Value(sunday)),
                                    CAML.Leq(_FieldRef(field), CAML.Value(saturday)));
                case Selector.LastMonth:
                    // The date one month back is taken from today, and the range spans the first
                    // to the last day of that month, both inclusive.
                    DateTime firstDayOfLastMonth = 1.Months().Ago().Date;
                    DateTime firstDayOfMonth = firstDayOfLastMonth.FirstDayOfMonth();
                    DateTime lastDayOfMonth = firstDayOfLastMonth.LastDayOfMonth();

                    return CAML.And(CAML.Geq(_FieldRef(field), CAML.Value(firstDayOfMonth)),
                                    CAML.Leq(_FieldRef(field), CAML.Value(lastDayOfMonth)));
                case Selector.IsBefore: return _Before(field, val);
                case Selector.IsAfter: return _After(field, val);
                case Selector.IsBetween: return _Between(field, val, eval);
                // IsExactly and IsNot parse the text value as a date before comparing.
                case Selector.IsExactly: return CAML.Eq(_FieldRef(field), _DateString(val));
                case Selector.IsNot: return CAML.Neq(_FieldRef(field), _DateString(val));
                case Selector.Me: return CAML.Eq(_FieldRef(field), UserIdValue);
                // NotMe also requires the field to have a value, so items with an empty user field
                // are not returned.
                case Selector.NotMe: return CAML.And(CAML.IsNotNull(_FieldRef(field)),
                                                     CAML.Neq(_FieldRef(field), UserIdValue));
                case Selector.EmptyValue: return CAML.IsNull(_FieldRef(field));
                case Selector.NotEmptyValue: return CAML.IsNotNull(_FieldRef(field));
                case Selector.Author: return _By(field, val);
                case Selector.Contributors: return _ByAnyOneOf(field, condi);
                // Yes and No compare Boolean fields against 1 and 0.
                case Selector.Yes: return CAML.Eq(_FieldRef(field), _BooleanString(true));
                case Selector.No: return CAML.Eq(_FieldRef(field), _BooleanString(false));
                default: return null;
            }
        }

        /// <summary>
        /// Builds the Query element from the Where clause followed by the OrderBy clause for the
        /// plan's order fields.
        /// </summary>
        private string _Query(IQueryPlan plan)
        {
            string filter = _Where(plan);

            string orderBy = _OrderBy(plan.OrderFields);

            return CAML.Query(filter + orderBy);
        }

        private string _Where(IQueryPlan plan)
        {
            if (plan.HasUserDefinedWhere)
            {
                // HACK: force FSObjType = 0 to ensure it only returns files.
                return $@"<Where>
                    <And>
                        {plan.Where.InnerXml}
                        <Eq>
                            <FieldRef Name =""FSObjType"" />
                            <Value Type = ""Integer"">0</Value>
                        </Eq>
                    </And>
                </Where>
              ";
            }

            var whereValue = BuildFilters(plan.Conditions);

            // When the conditions yield nothing, the file-only test becomes the whole clause;
            // otherwise it is AND-ed with the condition filter.
            whereValue = whereValue.HasValue() ?
                CAML.And(whereValue, _FileOnlyFilter()) :
                _FileOnlyFilter();

            return CAML.Where(whereValue);
        }

        private string _ViewFields(IQueryPlan plan)
        {
            // Starts from the default view fields. It then adds the plan's display fields or, when
            // none are set, the fields its conditions use, and Distinct drops repeated names.
            IEnumerable<string> viewFields = SP.DefaultViewFields;

            IEnumerable<IQueryField> fields = plan.DisplayFields;
            if (fields.IsEmpty())
                fields = plan.ConditionFields;

            if (!fields.IsEmpty())
            {
                var names = fields.Select(f => f.InternalName).ToArray();
                viewFields = viewFields.Concat(names).Distinct();
            }

            return CAML.ViewFieldsByFieldNames(viewFields.ToArray());
        }

        private static string _Contains(IQueryField field, string value) =>
            CAML.Contains(_FieldRef(field), _ValueString(value));

        private static string _BeginsWith(IQueryField field, string value) =>
            CAML.BeginsWith(_FieldRef(field), _ValueString(value));

        /// <summary>
        /// For Integer, Number and PercentComplete fields, the match is a typed numeric equality
        /// built from the condition's own value; other field types compare as text.
        /// </summary>
        private static string _Matches(IQueryField field, string value, ICondition condi)
        {
            switch (field.FieldType)
            {
                case FieldType.Integer:
                case FieldType.Number:
                case FieldType.PercentComplete:
                    return _IsNumberEqual(field, condi);

                default:
                    return CAML.Eq(_FieldRef(field), _ValueString(value));
            }
        }

        private static string _DoesNotMatch(IQueryField field, string value, ICondition condi)
        {
            switch (field.FieldType)
            {
                case FieldType.Integer:
                case FieldType.Number:
                case FieldType.PercentComplete:
                    return _IsNumberNotEqual(field, condi);

                default:
                    return CAML.Neq(_FieldRef(field), _ValueString(value));
            }
        }

        private static string _IsNumberEqual(IQueryField field, ICondition condi) =>
            CAML.Eq(_FieldRef(field), _NumberString(condi));

        private static string _IsNumberNotEqual(IQueryField field, ICondition condi) =>
            CAML.Neq(_FieldRef(field), _NumberString(condi));

        private static string _Before(IQueryField field, string value) =>
            CAML.Lt(_FieldRef(field), _DateString(value));

        private static string _After(IQueryField field, string value) =>
            CAML.Gt(_FieldRef(field), _DateString(value));

        /// <summary>
        /// Matches a user field by text, using a User-typed value through Contains rather than Eq.
        /// </summary>
        private static string _By(IQueryField field, string value) =>
            CAML.Contains(_FieldRef(field), _UserString(value));

        /// <summary>
        /// Splits the value on ';'. With at most one token it falls back to a single Contains on
        /// the whole value. Otherwise each token becomes a derived condition bound with And, which
        /// BuildFilters puts in one AND group, so every token must be contained; for 'x;y' the
        /// result is Contains x AND Contains y.
        /// </summary>
        private static string _ContainsAllOf(IQueryField field, ICondition condi)
        {
            string value = condi.Value;
            var items = _Tokenize(value);

            if (items.Count() <= 1)
                return _Contains(field, value);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.And, Selector.Contains, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        /// <summary>
        /// Works like _ContainsAllOf, but each token is bound with Or, so BuildFilters gives every
        /// token its own group and any one match is enough.
        /// </summary>
        private static string _ContainsAnyOf(IQueryField field, ICondition condi)
        {
            string value = condi.Value;
            var items = _Tokenize(value);

            if (items.Count() <= 1)
                return _Contains(field, value);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.Or, Selector.Contains, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        private static string _BeginsWithAnyOf(IQueryField field, ICondition condi)
        {
            string value = condi.Value;
            var items = _Tokenize(value);

            if (items.Count() <= 1)
                return _BeginsWith(field, value);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.Or, Selector.BeginsWith, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        /// <summary>
        /// Each token becomes a Matches condition, which BuildFilter turns into numeric equality
        /// for numeric fields and text equality for others, and the tokens are OR-ed.
        /// </summary>
        private static string _MatchesAnyOf(IQueryField field, ICondition condi)
        {
            string value = condi.Value;
            var items = _Tokenize(value);

            if (items.Count() <= 1)
                return _Matches(field, value, condi);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.Or, Selector.Matches, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        /// <summary>
        /// Tokens become DoesNotMatch conditions joined with And, so the field must differ from
        /// every token.
        /// </summary>
        private static string _MatchesNoneOf(IQueryField field, ICondition condi)
        {
            string value = condi.Value;
            var items = _Tokenize(value);

            if (items.Count() <= 1)
                return _DoesNotMatch(field, value, condi);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.And, Selector.DoesNotMatch, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        /// <summary>
        /// Reuses the Matches selector for each token, which BuildFilter turns into numeric
        /// equality for Integer, Number and PercentComplete fields; the tokens are OR-ed.
        /// </summary>
        private static string _EqualsAnyNumberOf(IQueryField field, ICondition condi)
        {
            var items = _Tokenize(condi.Value);

            if (items.Count() <= 1)
                return _IsNumberEqual(field, condi);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.Or, Selector.Matches, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        /// <summary>
        /// Mirrors _EqualsAnyNumberOf, with DoesNotMatch tokens AND-ed together.
        /// </summary>
        private static string _EqualsNoneNumberOf(IQueryField field, ICondition condi)
        {
            var items = _Tokenize(condi.Value);

            if (items.Count() <= 1)
                return _IsNumberNotEqual(field, condi);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.And, Selector.DoesNotMatch, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        /// <summary>
        /// Both ends are exclusive: the field must be strictly after the start date and strictly
        /// before the end date.
        /// </summary>
        private static string _Between(IQueryField field, string value, string endValue) =>
            CAML.And(_After(field, value), _Before(field, endValue));

        /// <summary>
        /// Each token becomes an Author condition and the tokens are OR-ed, so the user field may
        /// contain any one of the listed users.
        /// </summary>
        private static string _ByAnyOneOf(IQueryField field, ICondition condi)
        {
            string value = condi.Value;
            var items = _Tokenize(value);

            if (items.Count() <= 1)
                return _By(field, value);

            var conditions = items
                .Select(val => condi.Create(LogicGroup.Or, Selector.Author, val))
                .ToArray();

            return BuildFilters(conditions);
        }

        /// <summary>
        /// A null value becomes an empty string before splitting on ';'.
        /// </summary>
        private static IEnumerable<string> _Tokenize(string value)
        {
            value = value ?? string.Empty;
            return value.Tokenize(';');
        }

        /// <summary>
        /// FSObjType 0 marks files, so folders are left out of the results.
        /// </summary>
        private static string _FileOnlyFilter() =>
            CAML.Eq(CAML.FieldRef("FSObjType"), CAML.Value(0));

        private static string _FieldRef(IQueryField field) =>
            CAML.FieldRef(field.InternalName);

        private static string _ValueString(string value) =>
            CAML.Value(value ?? string.Empty);

        private static string _BooleanString(bool b) =>
            CAML.Value("Boolean", b ? "1" : "0");

        private static string _NumberString(ICondition condi) =>
            _NumberString(condi.Field, condi.Value ?? string.Empty);

        /// <summary>
        /// Integer fields get the value converted to an int, Number fields get a Number-typed value
        /// from the raw text, and any other type gets an untyped text value.
        /// </summary>
        private static string _NumberString(IQueryField field, string value)
        {
            value = value ?? string.Empty;

            switch (field.FieldType)
            {
                case FieldType.Integer: return CAML.Value(value.ToInt());
                case FieldType.Number: return CAML.Value("Number", value);
                default: return CAML.Value(value);
            }
        }

        private static string _DateString(string value) =>
            CAML.Value((value ?? string.Empty).ToDate());

        private static string _UserString(string value) =>
            CAML.Value("User", value ?? string.Empty);

        /// <summary>
        /// An offset of 0 is today and negative offsets count back, e.g. -1 is yesterday and -7 is
        /// a week ago.
        /// </summary>
        private static string _GetDateOffsetString(int offsetDays = 0) =>
            $"<Value Type='DateTime'><Today OffsetDays='{offsetDays}'/></Value>";
    }
}
