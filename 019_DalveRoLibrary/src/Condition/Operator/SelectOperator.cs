/*
 * Enumerates filter comparison operators in text, number, date-time and user groups. Many alias
 * names follow, each equal to a primary member's value. Because of this, a switch cannot list an
 * alias and its primary as separate cases, and turning a shared value back into a name may give
 * either spelling. Compare values, not names.
 */
namespace DalveRo.Library.Condition.Operator
{
	public enum SelectOperator
	{
		/// <summary>
		/// IsEmpty is 0, so a default or uninitialized SelectOperator reads as IsEmpty, and also as
		/// its alias IsNull.
		/// </summary>
		IsEmpty,
		IsNotEmpty,
		Contains,
		BeginsWith,
		EndsWith,
		Equals,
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

		WithinToday,
		WithinYesterday,
		Within7Days,
		Within30Days,
		WithinLastWeek,
		WithinLastMonth,
		Before,
		After,
		IsDateTimeEqual,
		IsDateTimeNotEqual,

		ByMe,
		ByOthers,
		ByNobody,
		ByAnybody,
		By,

		// Names the SP parts use for the operators above: the selector lists (SelectOperatorProvider),
		// the CAML builder (SearchFilter) and the saved plans.
		CONTAIN = Contains,
		Beginswith = BeginsWith,
		IsNull = IsEmpty,
		IsNotNull = IsNotEmpty,
		StringEq = Equals,
		StringNeq = DoesNotEqual,
		NotEquals = DoesNotEqual,

		/// <summary>
		/// Each numeric alias pair names one value. For example, GreaterThan and NumberGt are both
		/// IsGreaterThan, which is 11.
		/// </summary>
		GreaterThan = IsGreaterThan,
		NumberGt = IsGreaterThan,
		GreaterThanEqual = IsGreaterThanOrEqualTo,
		NumberGe = IsGreaterThanOrEqualTo,
		LessThan = IsLessThan,
		NumberLt = IsLessThan,
		LessThanEqual = IsLessThanOrEqualTo,
		NumberLe = IsLessThanOrEqualTo,
		NumberEq = IsNumberEqual,
		NumberNe = IsNumberNotEqual,
		NumberNeq = IsNumberNotEqual,

		Today = WithinToday,
		DateOn = WithinToday,
		DateToday = WithinToday,
		Yesterday = WithinYesterday,
		DateOnYesterday = WithinYesterday,
		DateYesterday = WithinYesterday,
		DateInLast7Days = Within7Days,
		DateLast7Days = Within7Days,
		DateInLast30Days = Within30Days,
		DateLast30Days = Within30Days,
		DateInLastWeek = WithinLastWeek,
		DateLastWeek = WithinLastWeek,
		DateInLastMonth = WithinLastMonth,
		DateLastMonth = WithinLastMonth,
		OlderThanDate = Before,
		DateBefore = Before,
		NewerThanDate = After,
		DateAfter = After,
		DateEq = IsDateTimeEqual,
		DateNe = IsDateTimeNotEqual,
		DateNeq = IsDateTimeNotEqual,

		UserEq = ByMe,
		UserMe = ByMe,
		UserNeq = ByOthers,
		UserNotMe = ByOthers,
		UserNull = ByNobody,
		UserNobody = ByNobody,
		UserNotNull = ByAnybody,
		UserAnybody = ByAnybody,
		UserByName = By,
		UserOther = By,

		// Operators the filter value editor names that no selector list offers.
		Overdue,
		/// <summary>
		/// These members take their values by counting on from the line above. UserOther equals By,
		/// which is 31, so Overdue gets 32, Tomorrow 33 and ForMe 38. Moving them, or inserting an
		/// alias before them, shifts these numbers and can make them collide with existing members.
		/// </summary>
		Tomorrow,
		TwoWeeksAgo,
		TwoWeeksFromNow,
		ThisWeek,
		NextWeek,
		ForMe
	}
}
