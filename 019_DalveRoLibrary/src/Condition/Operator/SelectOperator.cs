namespace DalveRo.Library.Condition.Operator
{
	/// <summary>
	/// Groups in order: text, negated text, number, date and time, then user.
	/// </summary>
	public enum SelectOperator
	{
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
		By
	}
}
