/*
 * Edit model for a property whose value type is chosen by BaseType, with one backing field per
 * kind: text, integer, number, currency, boolean and date/time. _ResetCore parses the DisplayValue
 * string into the matching field. _UpdateCore writes that field back as Property.InputValue, and
 * both use the same BaseType branching. Number-related settings come from the field's NumberSource
 * and fall back when there is no field or source. The constructor runs base.Reset.
 */
using System;
using System.Linq;
using System.Globalization;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class TypedPropertyItem : PropertyItem
    {
        public TypedPropertyItem(IProperty prop) : base(prop)
        {
            _Initialize();
            return;
        }

        public string TextValue
        {
            get => fText;
            set
            {
                if (SetProperty(ref fText, value)) OnPropertyChanged(nameof(TextValue));
            }
        }

        /// <summary>
        /// Notes get at least four lines (a field value of 2 gives 4, 6 gives 6); without a field,
        /// 1.
        /// </summary>
        public int NumLines => Property.Field != null ? Math.Max(Property.Field.NumLines, 4) : 1;

        private NumberSource NumberSource => Property.Field?.NumberSource;

        public string FormatString => NumberSource?.FormatString;

        /// <summary>
        /// Falls back to the current thread culture name when no source or locale is set.
        /// </summary>
        public string Locale => NumberSource?.Locale ?? CultureInfo.CurrentCulture.Name;

        public decimal? Minimum => NumberSource?.Minimum;

        public decimal? Maximum => NumberSource?.Maximum;

        public int? IntegerValue
        {
            get => fInteger;
            set
            {
                if (SetProperty(ref fInteger, value)) OnPropertyChanged(nameof(IntegerValue));
            }
        }

        public decimal? NumberValue
        {
            get => fNumber;
            set
            {
                if (SetProperty(ref fNumber, value)) OnPropertyChanged(nameof(NumberValue));
            }
        }

        public decimal? CurrencyValue
        {
            get => fCurrency;
            set
            {
                if (SetProperty(ref fCurrency, value))
                {
                    OnPropertyChanged(nameof(CurrencyValue));
                    // CurrencyText is derived from fCurrency, so both notifications are raised
                    // together.
                    OnPropertyChanged(nameof(CurrencyText));
                }
            }
        }

        public string CurrencyText
        {
            get
            {
                // Null and zero both display as empty. A null Locale gives the invariant culture.
                // The format string is spliced in, so "C2" becomes "{0:C2}", and 12.5 under en-US
                // gives "$12.50".
                if (!fCurrency.HasValue || fCurrency == 0m) return string.Empty;
                if (NumberSource == null) return $"{fCurrency}";

                CultureInfo culture = CultureInfo.GetCultureInfo(NumberSource.Locale ?? string.Empty);
                return string.Format(culture, "{0:" + $"{FormatString}" + "}", fCurrency);
            }
        }

        public string CurrencyFormatString
        {
            get
            {
                // Swaps currency for fixed-point so the editor shows no symbol: "C2" becomes "F2",
                // and no format gives "F". Every "C" in the string is replaced.
                return FormatString?.Replace("C", "F") ?? "F";
            }
        }

        public bool BooleanValue
        {
            get => fBoolean;
            set
            {
                if (SetProperty(ref fBoolean, value)) OnPropertyChanged(nameof(Boolean));
            }
        }

        public DateTime? DateTimeValue
        {
            get => fDateTime;
            set
            {
                if (!fDateTime.Match(value))
                {
                    fDateTime = value;
                    OnPropertyChanged(nameof(DateTimeValue));
                }
            }
        }

        private void _Initialize()
        {
            base.Reset();
            return;
        }

        private protected override void _UpdateCore()
        {
            // Text and Note share fText, and any other type falls back to it too. The (object)
            // cast gives the nested conditional a common type, so the value types box into
            // InputValue.
            Property.InputValue =
                BaseType == FieldType.Text
                 || BaseType == FieldType.Note
                 ? fText : BaseType == FieldType.Integer
                 ? fInteger : BaseType == FieldType.Number
                 ? fNumber : BaseType == FieldType.Currency
                 ? fCurrency : BaseType == FieldType.Boolean
                 ? fBoolean : BaseType == FieldType.DateTime
                 ? (object)fDateTime : fText;
            return;
        }

        private protected override void _ResetCore()
        {
            // A null DisplayValue becomes empty, so every TryParse below fails and yields null.
            string value = DisplayValue ?? string.Empty;

            if (BaseType == FieldType.Text
                 || BaseType == FieldType.Note)
            {
                TextValue = value;
            }
            else if (BaseType == FieldType.Integer)
            {
                // Parsing uses the current culture; "" or "abc" leave the value null.
                if (int.TryParse(value, out int i)) IntegerValue = i;
                else IntegerValue = null;
            }
            else if (BaseType == FieldType.Number)
            {
                if (decimal.TryParse(value, out decimal n)) NumberValue = n;
                else NumberValue = null;
            }
            else if (BaseType == FieldType.Currency)
            {
                if (decimal.TryParse(value, out decimal n)) CurrencyValue = n;
                else CurrencyValue = null;
            }
            else if (BaseType == FieldType.Boolean)
            {
                // Reads DisplayValue directly. Any casing of "True" gives true, and anything else,
                // including null, gives false.
                BooleanValue = DisplayValue.MatchIgnoreCase("True");
            }
            else if (BaseType == FieldType.DateTime)
            {
                if (value.HasValue())
                {
                    // Assigns the field directly and then notifies once, so the notification fires
                    // even if the date is unchanged.
                    if (DateTime.TryParse(value, out DateTime dt)) fDateTime = dt;
                    else fDateTime = null;
                }
                else
                {
                    fDateTime = null;
                }

                OnPropertyChanged(nameof(DateTimeValue));
            }
            else
            {
                // Unknown types are edited as text, which matches the fallback in _UpdateCore.
                TextValue = value;
            }

            return;
        }

        private string fText;
        private int? fInteger;
        private decimal? fNumber;
        private decimal? fCurrency;
        private bool fBoolean;
        private DateTime? fDateTime;
    }
}
