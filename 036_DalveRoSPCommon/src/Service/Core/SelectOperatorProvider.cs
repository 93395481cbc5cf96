/*
 * Groups comparison operators by value kind (text, number, date/time and user), each paired with
 * its localized label. Every property builds a new array and repeats all its label lookups on each
 * read. IsEmpty and IsNotEmpty appear in the text, number and date/time lists under the same
 * labels. Find searches the lists in a fixed order and returns the first hit, so a shared operator
 * is always found in the text list.
 */
using DalveRo.Library.Condition.Operator;
using System.Collections.Generic;
using System.Linq;

namespace DalveRo.SP.Common.Service.Core
{
    sealed class SelectOperatorProvider : ISelectOperatorProvider
    {
        public SelectOperatorProvider(IL10NService l10NService)
        {
            fL10NService = l10NService;
        }

        /// <summary>
        /// Six entries: four string comparisons, then the two emptiness checks.
        /// </summary>
        public IEnumerable<NamedSelector> TextSelectors
        {
            get
            {
                return new NamedSelector[]
                {
                    new NamedSelector(fL10NService[NlsKey.Selector_Contains], SelectOperator.Contains),
                    new NamedSelector(fL10NService[NlsKey.Selector_BeginsWith], SelectOperator.Beginswith),
                    new NamedSelector(fL10NService[NlsKey.Selector_Equals], SelectOperator.Equals),
                    new NamedSelector(fL10NService[NlsKey.Selector_DoesNotEqual], SelectOperator.NotEquals),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsEmpty], SelectOperator.IsEmpty),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsNotEmpty], SelectOperator.IsNotEmpty),
                };
            }
        }

        /// <summary>
        /// Eight entries: six numeric comparisons, then the same emptiness checks as the text list,
        /// using the same labels.
        /// </summary>
        public IEnumerable<NamedSelector> NumberSelectors
        {
            get
            {
                return new NamedSelector[]
                {
                    new NamedSelector(fL10NService[NlsKey.Selector_IsNumberEqual], SelectOperator.NumberEq),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsNumberNotEqual], SelectOperator.NumberNe),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsGreaterThan], SelectOperator.NumberGt),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsGreaterThanOrEqualTo], SelectOperator.NumberGe),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsLessThan], SelectOperator.NumberLt),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsLessThanOrEqualTo], SelectOperator.NumberLe),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsEmpty], SelectOperator.IsEmpty),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsNotEmpty], SelectOperator.IsNotEmpty),
                };
            }
        }

        /// <summary>
        /// Twelve entries: six relative date ranges, then before and after, the emptiness checks,
        /// and exact equality and inequality last.
        /// </summary>
        public IEnumerable<NamedSelector> DateTimeSelectors
        {
            get
            {
                return new NamedSelector[]
                {
                    new NamedSelector(fL10NService[NlsKey.Selector_WithinToday], SelectOperator.DateToday),
                    new NamedSelector(fL10NService[NlsKey.Selector_WithinYesterday], SelectOperator.DateYesterday),
                    new NamedSelector(fL10NService[NlsKey.Selector_Within7Days], SelectOperator.DateLast7Days),
                    new NamedSelector(fL10NService[NlsKey.Selector_Within30Days], SelectOperator.DateLast30Days),
                    new NamedSelector(fL10NService[NlsKey.Selector_WithinLastWeek], SelectOperator.DateLastWeek),
                    new NamedSelector(fL10NService[NlsKey.Selector_WithinLastMonth], SelectOperator.DateLastMonth),
                    new NamedSelector(fL10NService[NlsKey.Selector_Before], SelectOperator.DateBefore),
                    new NamedSelector(fL10NService[NlsKey.Selector_After], SelectOperator.DateAfter),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsEmpty], SelectOperator.IsEmpty),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsNotEmpty], SelectOperator.IsNotEmpty),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsDateTimeEqual], SelectOperator.DateEq),
                    new NamedSelector(fL10NService[NlsKey.Selector_IsDateTimeNotEqual], SelectOperator.DateNe),
                };
            }
        }

        /// <summary>
        /// Five entries for who a value refers to; this is the only list without emptiness checks.
        /// </summary>
        public IEnumerable<NamedSelector> UserSelectors
        {
            get
            {
                return new NamedSelector[]
                {
                    new NamedSelector(fL10NService[NlsKey.Selector_ByMe], SelectOperator.UserMe),
                    new NamedSelector(fL10NService[NlsKey.Selector_ByOthers], SelectOperator.UserNotMe),
                    new NamedSelector(fL10NService[NlsKey.Selector_ByNobody], SelectOperator.UserNobody),
                    new NamedSelector(fL10NService[NlsKey.Selector_ByAnybody], SelectOperator.UserAnybody),
                    new NamedSelector(fL10NService[NlsKey.Selector_By], SelectOperator.UserOther),
                };
            }
        }

        /// <summary>
        /// Find(IsEmpty) stops in the text list, while Find(DateEq) builds the text and number
        /// arrays before reaching the date list. An operator in no list builds all four arrays and
        /// returns null.
        /// </summary>
        public NamedSelector Find(SelectOperator selectOperator)
        {
            return (
                TextSelectors.FirstOrDefault(s => s.Op == selectOperator) ??
                NumberSelectors.FirstOrDefault(s => s.Op == selectOperator) ??
                DateTimeSelectors.FirstOrDefault(s => s.Op == selectOperator) ??
                UserSelectors.FirstOrDefault(s => s.Op == selectOperator)
            );
        }

        private readonly IL10NService fL10NService;
    }
}
