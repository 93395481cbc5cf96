/*
 * Represents one filter condition: a field, a selector, a value, and a combiner that links it to
 * the previous filter. Caml maps the selector to a CAML comparison and picks how the value is
 * typed from the selector and the field type. Date selectors compute relative ranges, and user
 * selectors compare lookup ids against the active user. Combiner is not used here;
 * QueryCamlBuilder reads it. Save writes the filter and its field as XML.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FluentDateTime;
using JohnHolliday.Caml.Net;
using DalveRo.Library.Condition.Operator;
using DalveRo.Library.Extension;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Search.Plan.Core
{
    sealed class SearchFilter : ISearchFilter
    {
        /// <summary>
        /// Author is renamed to Created_x0020_By; every other field name is used unchanged.
        /// </summary>
        string _FieldRef
        {
            get
            {
                var name = Field.Name;
                switch (name)
                {
                    case "Author" : name = "Created_x0020_By"; break;
                }
                return CAML.FieldRef(name);
            }
        }

        string _ValueString => CAML.Value(Value);

        string _NumberString
        {
            get
            {
                // Integer fields convert Value with ToInt. Number fields pass the raw string with
                // an explicit Number type. Every other type passes the raw string.
                switch (Field.Type)
                {
                    case FieldType.Integer : return CAML.Value(Value.ToInt());
                    case FieldType.Number  : return CAML.Value(@"Number", Value);
                    default                : return CAML.Value(Value);
                }
            }
        }

        /// <summary>
        /// Builds a date relative to today. For example, -7 gives OffsetDays='-7', and the default
        /// 0 means today.
        /// </summary>
        static string _GetDateOffsetString(int offsetDays = 0)
            => $"<Value type='DateTime'><Today OffsetDays='{offsetDays}'/></Value>";

        public LogicOperator         Combiner  { get; internal set; }

        public ISearchField          Field     { get; internal set; }

        public SelectOperator        Selector  { get; internal set; }

        public string                Value     { get; internal set; }

        public string                Caml
        {
            get
            {
                switch (Selector)
                {
                    // The null checks ignore Value.
                    case SelectOperator.IsNull              : return CAML.IsNull(_FieldRef);
                    case SelectOperator.IsNotNull           : return CAML.IsNotNull(_FieldRef);

                    case SelectOperator.Contains            : return CAML.Contains(_FieldRef, _ValueString);
                    case SelectOperator.BeginsWith          : return CAML.BeginsWith(_FieldRef, _ValueString);
                    case SelectOperator.StringEq            : return CAML.Eq(_FieldRef, _ValueString);
                    case SelectOperator.StringNeq           : return CAML.Neq(_FieldRef, _ValueString);

                    case SelectOperator.GreaterThan         : return CAML.Gt(_FieldRef, _NumberString);
                    case SelectOperator.GreaterThanEqual    : return CAML.Geq(_FieldRef, _NumberString);
                    case SelectOperator.LessThan            : return CAML.Lt(_FieldRef, _NumberString);
                    case SelectOperator.LessThanEqual       : return CAML.Leq(_FieldRef, _NumberString);
                    case SelectOperator.NumberEq            : return CAML.Eq(_FieldRef, _NumberString);
                    case SelectOperator.NumberNeq           : return CAML.Neq(_FieldRef, _NumberString);

                    case SelectOperator.DateOn              : return CAML.Eq(_FieldRef, _GetDateOffsetString());
                    case SelectOperator.DateOnYesterday     : return CAML.Eq(_FieldRef, _GetDateOffsetString(-1));
                    // The range excludes the day seven days back and includes today. With today
                    // the 10th, it covers the 4th through the 10th.
                    case SelectOperator.DateInLast7Days     : return CAML.And(CAML.Gt(_FieldRef, _GetDateOffsetString(-7)), CAML.Leq(_FieldRef, _GetDateOffsetString()));
                    case SelectOperator.DateInLast30Days    : return CAML.And(CAML.Gt(_FieldRef, _GetDateOffsetString(-30)), CAML.Leq(_FieldRef, _GetDateOffsetString()));
                    case SelectOperator.DateInLastWeek      : {
                            // Bounds are the Sunday-to-Saturday week holding the date one week ago;
                            // for a Wednesday a week back, from the Sunday before to the Saturday
                            // after, both inclusive.
                            var weekAgo = 1.Weeks().Ago().Date;
                            // The Sunday test keeps a Sunday as the week start rather than asking
                            // Previous for an earlier Sunday.
                            var firstDay = weekAgo.DayOfWeek == DayOfWeek.Sunday ? weekAgo : weekAgo.Previous(DayOfWeek.Sunday);
                            var lastDay = firstDay.AddDays(6);
                            return CAML.And(CAML.Geq(_FieldRef, CAML.Value(firstDay)),
                                            CAML.Leq(_FieldRef, CAML.Value(lastDay)));
                        }
                    case SelectOperator.DateInLastMonth     : {
                            // On 15 March, one month ago is 15 February. The range then runs from
                            // 1 February to the last day of February, and both bounds are
                            // inclusive.
                            var firstDay = 1.Months().Ago().Date.FirstDayOfMonth();
                            var lastDay = firstDay.LastDayOfMonth();
                            return CAML.And(CAML.Geq(_FieldRef, CAML.Value(firstDay)),
                                            CAML.Leq(_FieldRef, CAML.Value(lastDay)));
                        }
                    // Value is parsed with ToDate. Older and Newer are strict comparisons, so the
                    // given date itself does not match.
                    case SelectOperator.OlderThanDate       : return CAML.Lt(_FieldRef, CAML.Value(Value.ToDate()));
                    case SelectOperator.NewerThanDate       : return CAML.Gt(_FieldRef, CAML.Value(Value.ToDate()));
                    case SelectOperator.DateEq              : return CAML.Eq(_FieldRef, CAML.Value(Value.ToDate()));
                    case SelectOperator.DateNeq             : return CAML.Neq(_FieldRef, CAML.Value(Value.ToDate()));

                    // Compares the lookup id with SpCaml.ActiveUserId. It uses Field.Name
                    // directly, so the Author rename in _FieldRef does not apply here.
                    case SelectOperator.UserEq:
                        return $@"<Eq>
                                                    <FieldRef Name='{Field.Name}' LookupId='TRUE'/>
                                                    <Value Type='User'>{SpCaml.ActiveUserId}</Value>
                                               </Eq>";

                    case SelectOperator.UserNeq:
                        // The IsNotNull part excludes empty fields. It uses the renamed _FieldRef,
                        // while the Neq part uses Field.Name.
                        return CAML.And(CAML.IsNotNull(_FieldRef), $@"<Neq>
                                                        <FieldRef Name='{Field.Name}' LookupId='TRUE'/>
                                                        <Value Type='User'>{SpCaml.ActiveUserId}</Value>
                                                    </Neq>");

                    case SelectOperator.UserNull            : return CAML.IsNull(_FieldRef);
                    case SelectOperator.UserNotNull         : return CAML.IsNotNull(_FieldRef);

                    // Value is inserted into the SpCaml.UserName format string.
                    case SelectOperator.UserByName:
                        return $@"<Eq>
                                                   <FieldRef Name='{Field.Name}' LookupId='TRUE'/>
                                                   <Value Type='User'>{string.Format(Common.Model.SpCaml.UserName, Value)}</Value>
                                               </Eq>";
                    // An unrecognised selector gives an empty string, which then sits as an empty
                    // operand inside the enclosing And or Or.
                    default                                : return string.Empty;
                }
            }
        }

        /// <summary>
        /// Value must not be null here, because XAttribute rejects a null value. Combiner and
        /// Selector are written as their enum names, and the field is saved as a nested element.
        /// </summary>
        public XElement              Save() => new XElement(@"Filter",
                                                            new XAttribute(@"Combiner", Combiner),
                                                            new XAttribute(@"Selector", Selector),
                                                            new XAttribute(@"Value",    Value),
                                                            Field.Save());

    } // class SearchFilter
} // namespace DalveRo.SP.Domain.Search.Plan.Core
