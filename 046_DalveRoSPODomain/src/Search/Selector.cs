/*
 * Builds a fixed set of search operators and groups them into ordered lists for text, boolean,
 * number, date-time and user fields. Each operator pairs display text from a localization source
 * with a SelectorValue. Constructing a Selector does not yield a usable operator; it fills static
 * properties shared by the whole process, so each later construction replaces all of them with new
 * instances. The names come from one INls lookup, the operators are built from them, and then the
 * grouped lists are built from those operators.
 */
using System.Collections.Generic;
using DalveRo.Kit;

namespace DalveRo.SPO.Domain.Search
{

	public class Selector
	{
		#region Constructor and fields

		/// <summary>
		/// Construct one Selector with an INls before reading any static property. The instance
		/// returned here leaves its own Name and Value unset, because only the static properties
		/// receive data.
		/// </summary>
		public Selector(INls nls)
		{
			_Initialize(nls.Create("Operator"));
			// Must run after the call above. The arrays copy the property values current at this
			// point, so reversing the two calls would fill them with nulls on first use, or with
			// the previous construction's instances later.
			_Initialize();
		}

		/// <summary>
		/// Private, so the only operators are the instances created in _Initialize(dynamic).
		/// </summary>
		private Selector(string name, SelectorValue value) => (Name, Value) = ( name, value);

		/// <summary>
		/// Display text read from the localization object, so it varies with what that object
		/// supplies.
		/// </summary>
		public string Name { get; }
		public SelectorValue Value { get; }

		/// <summary>
		/// Each is null until a Selector has been constructed, and each construction replaces it
		/// with a new instance. A reference kept across constructions is therefore not the same
		/// object as the current property.
		/// </summary>
		public static Selector IsEmpty { get; private set; }
		public static Selector IsNotEmpty { get; private set; }
		public static Selector Contains { get; private set; }
		public static Selector BeginsWith { get; private set; }
		public static Selector EndsWith { get; private set; }
		public static Selector Matches { get; private set; }
		public static Selector ContainsAllOf { get; private set; }
		public static Selector ContainsAnyOf { get; private set; }
		public static Selector ContainsNoneOf { get; private set; }
		public static Selector EqualsAnyOf { get; private set; }
		public static Selector EqualsNoneOf { get; private set; }
		public static Selector BeginsWithAnyOf { get; private set; }
		public static Selector WildCard { get; private set; }
		public static Selector DoesNotContain { get; private set; }
		public static Selector DoesNotBeginWith { get; private set; }
		public static Selector DoesNotEndWith { get; private set; }
		public static Selector DoesNotEqual { get; private set; }
		public static Selector IsGreaterThan { get; private set; }
		public static Selector IsGreaterThanOrEqualTo { get; private set; }
		public static Selector IsLessThan { get; private set; }
		public static Selector IsLessThanOrEqualTo { get; private set; }
		public static Selector IsNumberEqual { get; private set; }
		public static Selector IsNumberNotEqual { get; private set; }
		public static Selector EqualsAnyNumberOf { get; private set; }
		public static Selector EqualsNoneNumberOf { get; private set; }
		public static Selector WithinToday { get; private set; }
		public static Selector WithinYesterday { get; private set; }
		public static Selector Within7Days { get; private set; }
		public static Selector Within30Days { get; private set; }
		public static Selector WithinLastWeek { get; private set; }
		public static Selector WithinLastMonth { get; private set; }
		public static Selector Before { get; private set; }
		public static Selector After { get; private set; }
		public static Selector Between { get; private set; }
		public static Selector IsDateTimeEqual { get; private set; }
		public static Selector IsDateTimeNotEqual { get; private set; }
		public static Selector ByMe { get; private set; }
		public static Selector ByOthers { get; private set; }
		public static Selector ByNobody { get; private set; }
		public static Selector ByAnybody { get; private set; }
		public static Selector By { get; private set; }
		public static Selector ByAnyOneOf { get; private set; }
		public static Selector IsTrue { get; private set; }
		public static Selector IsFalse { get; private set; }

		/// <summary>
		/// Ordered for display: null entries separate groups of related operators. Every list ends
		/// with IsEmpty and IsNotEmpty, and these are the same instances in all five lists.
		/// </summary>
		public static IEnumerable<Selector> TextSelectors { get; private set; }
		public static IEnumerable<Selector> BooleanSelectors { get; private set; }
		public static IEnumerable<Selector> NumberSelectors { get; private set; }
		public static IEnumerable<Selector> DateTimeSelectors { get; private set; }
		public static IEnumerable<Selector> UserSelectors { get; private set; }

		#endregion

		/// <summary>
		/// The members of names are bound at run time. A localization object missing one of the
		/// member names used here fails only when this method runs, not at compile time.
		/// </summary>
		private static void _Initialize(dynamic names)
		{
			IsEmpty = new Selector(names.IsEmpty, SelectorValue.IsEmpty);
			IsNotEmpty = new Selector(names.IsNotEmpty, SelectorValue.IsNotEmpty);
			Contains = new Selector(names.Contains, SelectorValue.Contains);
			BeginsWith = new Selector(names.BeginsWith, SelectorValue.BeginsWith);
			EndsWith = new Selector(names.EndsWith, SelectorValue.EndsWith);
			// Matches is the only operator here whose SelectorValue member has a different name
			// from the property. It carries SelectorValue.Equals, so code that branches on Value
			// sees it as Equals.
			Matches = new Selector(names.Matches, SelectorValue.Equals);
			ContainsAllOf = new Selector(names.ContainsAllOf, SelectorValue.ContainsAllOf);
			ContainsAnyOf = new Selector(names.ContainsAnyOf, SelectorValue.ContainsAnyOf);
			ContainsNoneOf = new Selector(names.ContainsNoneOf, SelectorValue.ContainsNoneOf);
			BeginsWithAnyOf = new Selector(names.BeginsWithAnyOf, SelectorValue.BeginsWithAnyOf);
			EqualsAnyOf = new Selector(names.EqualsAnyOf, SelectorValue.EqualsAnyOf);
			EqualsNoneOf = new Selector(names.EqualsNoneOf, SelectorValue.EqualsNoneOf);
			WildCard = new Selector(names.WildCard, SelectorValue.WildCard);
			DoesNotContain = new Selector(names.DoesNotContain, SelectorValue.DoesNotContain);
			DoesNotBeginWith = new Selector(names.DoesNotBeginWith, SelectorValue.DoesNotBeginWith);
			DoesNotEndWith = new Selector(names.DoesNotEndWith, SelectorValue.DoesNotEndWith);
			DoesNotEqual = new Selector(names.DoesNotEqual, SelectorValue.DoesNotEqual);
			IsGreaterThan = new Selector(names.IsGreaterThan, SelectorValue.IsGreaterThan);
			IsGreaterThanOrEqualTo = new Selector(names.IsGreaterThanOrEqualTo, SelectorValue.IsGreaterThanOrEqualTo);
			IsLessThan = new Selector(names.IsLessThan, SelectorValue.IsLessThan);
			IsLessThanOrEqualTo = new Selector(names.IsLessThanOrEqualTo, SelectorValue.IsLessThanOrEqualTo);
			IsNumberEqual = new Selector(names.IsNumberEqual, SelectorValue.IsNumberEqual);
			IsNumberNotEqual = new Selector(names.IsNumberNotEqual, SelectorValue.IsNumberNotEqual);
			EqualsAnyNumberOf = new Selector(names.EqualsAnyNumberOf, SelectorValue.EqualsAnyNumberOf);
			EqualsNoneNumberOf = new Selector(names.EqualsNoneNumberOf, SelectorValue.EqualsNoneNumberOf);
			WithinToday = new Selector(names.WithinToday, SelectorValue.WithinToday);
			WithinYesterday = new Selector(names.WithinYesterday, SelectorValue.WithinYesterday);
			Within7Days = new Selector(names.Within7Days, SelectorValue.Within7Days);
			Within30Days = new Selector(names.Within30Days, SelectorValue.Within30Days);
			WithinLastWeek = new Selector(names.WithinLastWeek, SelectorValue.WithinLastWeek);
			WithinLastMonth = new Selector(names.WithinLastMonth, SelectorValue.WithinLastMonth);
			Before = new Selector(names.Before, SelectorValue.Before);
			After = new Selector(names.After, SelectorValue.After);
			Between = new Selector(names.Between, SelectorValue.Between);
			IsDateTimeEqual = new Selector(names.IsDateTimeEqual, SelectorValue.IsDateTimeEqual);
			IsDateTimeNotEqual = new Selector(names.IsDateTimeNotEqual, SelectorValue.IsDateTimeNotEqual);
			ByMe = new Selector(names.ByMe, SelectorValue.ByMe);
			ByOthers = new Selector(names.ByOthers, SelectorValue.ByOthers);
			ByNobody = new Selector(names.ByNobody, SelectorValue.ByNobody);
			ByAnybody = new Selector(names.ByAnybody, SelectorValue.ByAnybody);
			By = new Selector(names.By, SelectorValue.By);
			ByAnyOneOf = new Selector(names.ByAnyOneOf, SelectorValue.ByAnyOneOf);
			IsTrue = new Selector(names.IsTrue, SelectorValue.IsTrue);
			IsFalse = new Selector(names.IsFalse, SelectorValue.IsFalse);
		}

		/// <summary>
		/// Builds the grouped lists from the current static properties. Code that iterates these
		/// lists must skip or render the null entries that stand between groups.
		/// </summary>
		private static void _Initialize()
		{
			// This list has 14 entries: 11 operators and 3 nulls, at indexes 4, 8 and 11.
			TextSelectors = new Selector[]
			{
				Contains, BeginsWith, Matches, DoesNotEqual, null, // --
				ContainsAllOf, ContainsAnyOf, BeginsWithAnyOf,  null, // --
				EqualsAnyOf, EqualsNoneOf, null, // --
				IsEmpty, IsNotEmpty,
			};

			BooleanSelectors = new Selector[]
			{
				IsTrue, IsFalse, null, // --
				IsEmpty, IsNotEmpty,
			};

			NumberSelectors = new Selector[]
			{
				IsGreaterThan, IsGreaterThanOrEqualTo, IsLessThan, IsLessThanOrEqualTo, IsNumberEqual, IsNumberNotEqual, null, // --
				EqualsAnyNumberOf, EqualsNoneNumberOf, null, // --
				IsEmpty, IsNotEmpty,
			};

			// The longest list, with 17 entries and 4 nulls. Between stands alone in the first
			// group, and the six relative ranges from WithinToday to WithinLastMonth form the
			// second group.
			DateTimeSelectors = new Selector[]
			{
				Between, null, // --
				WithinToday, WithinYesterday, Within7Days, Within30Days, WithinLastWeek, WithinLastMonth, null, // --
				Before, After, null, // --
				IsDateTimeEqual, IsDateTimeNotEqual, null, // --
				IsEmpty, IsNotEmpty,
			};

			// Has 10 entries: ByMe through ByAnybody in the first group, By and ByAnyOneOf in the
			// second, then the shared empty checks.
			UserSelectors = new Selector[]
			{
				ByMe, ByOthers, ByNobody, ByAnybody, null, // --
				By, ByAnyOneOf, null, // --
				IsEmpty, IsNotEmpty,
			};
		}
	}
}
