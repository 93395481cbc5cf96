/*
 * Models one editable row of a search filter. The row holds a logic group, a field, a selector and
 * one or two text values, and turns them into a domain Condition. Picking a field reloads the
 * selector list for that field's type and resets the selector to the first entry. ValueTemplate
 * then names the input layout the view should show for the chosen selector and field type. A row
 * can start blank or from a saved Condition, and the Condition getter writes the current choices
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.App.View.Search
{
    internal sealed class ConditionItem : BindableBase
    {
        private LogicGroup fGroup;
        private QueryField fField;
        private Selector fSelector;
        private string fValue = string.Empty;
        private string fEndValue = string.Empty;
        private Condition fCondition;
        private bool fIsSelected;
        private bool fIsFirst;

        /// <summary>
        /// Holds the field type whose selectors are loaded, starting at -1, which no field has, so
        /// the first field set always fills the selector list.
        /// </summary>
        private FieldType fFieldType = (FieldType)(-1);
        /// <summary>
        /// Backing list for the Selectors view. Only _UpdateSelectors refills it, so it stays empty
        /// until a field has been set.
        /// </summary>
        private readonly ObservableCollection<Selector> fSelectors = new ObservableCollection<Selector>();

        /// <summary>
        /// Starts a blank row. The Field setter fills fSelectors and picks its first entry, so the
        /// later Selector assignment finds the same value and changes nothing.
        /// </summary>
        public ConditionItem(IList groups, IList<QueryField> fields)
        {
            Groups = new ListCollectionViewEx(groups);
            Fields = new ListCollectionViewEx(fields as IList);
            Selectors = new ListCollectionViewEx(fSelectors as IList);

            Group = LogicGroup.Default.First();
            // With an empty field list this is null and the setter ignores it, which leaves
            // fSelectors empty, and the First call on the next line then throws.
            Field = fields.FirstOrDefault();
            Selector = fSelectors.First();
        }

        /// <summary>
        /// Restores a row from a saved condition, which is kept in fCondition so that the Condition
        /// getter later updates that same instance.
        /// </summary>
        public ConditionItem(Condition condition, IList groups, IList<QueryField> fields)
        {
            Groups = new ListCollectionViewEx(groups);
            Fields = new ListCollectionViewEx(fields as IList);
            Selectors = new ListCollectionViewEx(fSelectors as IList);

            fCondition = condition;
            // If the stored binder, field or selector has no match, FirstOrDefault returns null
            // and the first available item is used instead.
            Group = LogicGroup.Default.FirstOrDefault(g => g.Value == fCondition.Binder) ?? LogicGroup.Default.First();
            Field = fields.FirstOrDefault(f => f.Equals(fCondition.Field)) ?? fields.FirstOrDefault();
            // This depends on Field being set on the line above, because that call loads the
            // selectors matching the field's type; without it the stored selector could not be
            // found.
            Selector = fSelectors.FirstOrDefault(s => s?.Value == fCondition.Selector) ?? fSelectors.FirstOrDefault();
            // The setter has no null check, so a null Value from the condition is kept as null
            // rather than the empty string the field starts with.
            Value = fCondition.Value;
            EndValue = fCondition.EndValue;
        }

        public ICollectionView Groups { get; }
        public ICollectionView Fields { get; }
        public ICollectionView Selectors { get; }

        public LogicGroup Group
        {
            get { return fGroup; }
            set
            {
                // A null assignment is ignored, for example when a view clears its selection, so
                // Group never goes back to null once it is set.
                if (value == null)
                    return;
                if (SetProperty(ref fGroup, value))
                    OnPropertyChanged();
            }
        }

        public QueryField Field
        {
            get { return fField; }
            set
            {
                if (value == null)
                    return;
                if (SetProperty(ref fField, value))
                {
                    OnPropertyChanged();
                    // Selectors are reloaded before ValueTemplate is announced, because the
                    // template depends on the selector that the reload may replace.
                    _UpdateSelectors();
                    OnPropertyChanged(nameof(ValueTemplate));
                }
            }
        }

        /// <summary>
        /// Gives -1 when no field is set. In ValueTemplate, -1 matches neither Integer nor any
        /// InRange case.
        /// </summary>
        public FieldType FieldType
        {
            get
            {
                if (Field != null)
                    return Field.FieldType;
                return (FieldType)(-1);
            }
        }

        public Selector Selector
        {
            get { return fSelector; }
            set
            {
                if (value == null)
                    return;
                if (SetProperty(ref fSelector, value))
                {
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(ValueTemplate));
                }
            }
        }

        public string Value
        {
            get { return fValue; }
            set
            {
                if (SetProperty(ref fValue, value))
                    OnPropertyChanged();
            }
        }

        public string EndValue
        {
            get { return fEndValue; }
            set
            {
                if (SetProperty(ref fEndValue, value))
                    OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return fIsSelected; }
            set
            {
                if (SetProperty(ref fIsSelected, value))
                    OnPropertyChanged();
            }
        }

        public bool IsFirst
        {
            get { return fIsFirst; }
            set
            {
                if (SetProperty(ref fIsFirst, value))
                    OnPropertyChanged();
            }
        }

        private const string EmptyTemplate = "Empty";
        private const string TextTemplate = "Text";
        private const string IntegerTemplate = "Integer";
        private const string NumberTemplate = "Number";
        private const string DateTimeTemplate = "DateTime";
        private const string IntegerRangeTemplate = "IntegerRange";
        private const string NumberRangeTemplate = "NumberRange";
        private const string DateTimeRangeTemplate = "DateTimeRange";

        /// <summary>
        /// Returns a template key for the value editor; the Empty key is used for selectors that
        /// need no typed value. For example, a Money field with NumberEqual gives isInteger false
        /// and so Number, and with InRange it gives NumberRange.
        /// </summary>
        public string ValueTemplate
        {
            get
            {
                if (Selector == null)
                    return EmptyTemplate;
                var isInteger = FieldType == FieldType.Integer;
                switch (Selector.Value)
                {
                    case SelectorValue.IsNull:
                    case SelectorValue.NotNull:
                        return EmptyTemplate;
                    case SelectorValue.LittleEqualThan:
                    case SelectorValue.LittleThan:
                    case SelectorValue.GreaterEqualThan:
                    case SelectorValue.GreaterThan:
                    case SelectorValue.Equal:
                    case SelectorValue.NotEqual:
                    case SelectorValue.StartWith:
                    case SelectorValue.NotStartWith:
                    case SelectorValue.EndWith:
                    case SelectorValue.NotEndWith:
                    case SelectorValue.Contains:
                    case SelectorValue.NotContains:
                    case SelectorValue.SpellContains:
                        return TextTemplate;
                    case SelectorValue.NumberSpellContains:
                    case SelectorValue.NumberSpellNotContains:
                    case SelectorValue.NumberContains:
                    case SelectorValue.NumberNotContains:
                    case SelectorValue.NumberEqual:
                    case SelectorValue.NumberNotEqual:
                        return isInteger ? IntegerTemplate : NumberTemplate;
                    case SelectorValue.ExistInSelecte:
                    case SelectorValue.NotExistInSelecte:
                        return TextTemplate;
                    case SelectorValue.CheckedContains:
                    case SelectorValue.CheckedIntersect:
                    case SelectorValue.CheckedContainEquals:
                    case SelectorValue.CheckedIntersectEquals:
                    case SelectorValue.CheckedNotContains:
                    case SelectorValue.CheckedNotIntersect:
                        return EmptyTemplate;
                    case SelectorValue.DateTimeEqual:
                    case SelectorValue.DateTimeNotEqual:
                    case SelectorValue.Before:
                    case SelectorValue.After:
                        return DateTimeTemplate;
                    case SelectorValue.WithinToday:
                    case SelectorValue.WithinYesterday:
                    case SelectorValue.Within7Days:
                    case SelectorValue.Within30Days:
                    case SelectorValue.WithinLastWeek:
                    case SelectorValue.WithinLastMonth:
                    case SelectorValue.ByMe:
                    case SelectorValue.ByOthers:
                    case SelectorValue.ByNobody:
                    case SelectorValue.ByAnybody:
                    case SelectorValue.IsTrue:
                    case SelectorValue.IsFalse:
                        // These selectors carry their value in their name.
                        return EmptyTemplate;
                    // Only Integer, DateTime, Number and Money fields have a range editor. Any
                    // other field type breaks out of the switch and gets the Text template.
                    case SelectorValue.InRange:
                        switch (FieldType)
                        {
                            case FieldType.Integer:
                                return IntegerRangeTemplate;
                            case FieldType.DateTime:
                                return DateTimeRangeTemplate;
                            case FieldType.Number:
                            case FieldType.Money:
                                return NumberRangeTemplate;
                        }
                        break;
                    case SelectorValue.TimeSpanContains:
                    case SelectorValue.TimeSpanNotContains:
                        return DateTimeTemplate;
                    case SelectorValue.IterationOf:
                    case SelectorValue.TermsOf:
                    case SelectorValue.DirectChildrenOf:
                    case SelectorValue.DescendantOf:
                        return EmptyTemplate;
                    case SelectorValue.ListContains:
                        return TextTemplate;
                    case SelectorValue.ContainsTextElement:
                    case SelectorValue.ContainsTextAttribute:
                        return EmptyTemplate;
                }
                // Reached by InRange on other field types and by any selector value not listed
                // above.
                return TextTemplate;
            }
        }

        /// <summary>
        /// Copies the current choices into a Condition. With a saved condition, the same object is
        /// changed and returned each time; otherwise each call builds a new one. Group and Selector
        /// must already be set, or the dereferences throw.
        /// </summary>
        public Condition Condition
        {
            get
            {
                var cfg = fCondition ?? new Condition();
                cfg.Binder = Group.Value;
                cfg.Field = Field;
                cfg.Selector = Selector.Value;
                cfg.Value = fValue;
                cfg.EndValue = fEndValue;
                return cfg;
            }
        }

        /// <summary>
        /// Reloads the selector list only when the field type really changes. Switching between two
        /// fields of the same type keeps the current selector, along with its Value and EndValue.
        /// </summary>
        private void _UpdateSelectors()
        {
            if (Field == null || Field.FieldType == fFieldType)
                return;
            fFieldType = Field.FieldType;

            switch (fFieldType)
            {
                // Clearing returns without calling _RefreshSelector, so Selector keeps its
                // previous value even though the list is now empty.
                case (FieldType)(-1):
                    fSelectors.Clear();
                    return;
                case FieldType.Integer:
                case FieldType.Number:
                case FieldType.Money:
                // ChoiceCascade fields use the number selectors, the same as Integer, Number and
                // Money. Any type not listed here falls to the text selectors.
                case FieldType.ChoiceCascade:
                    fSelectors.ReplaceRange(Selector.NumberSelectors);
                    break;
                case FieldType.Boolean:
                    fSelectors.ReplaceRange(Selector.BooleanSelectors);
                    break;
                case FieldType.DateTime:
                    fSelectors.ReplaceRange(Selector.DateTimeSelectors);
                    break;
                case FieldType.User:
                    fSelectors.ReplaceRange(Selector.UserSelectors);
                    break;
                default:
                    fSelectors.ReplaceRange(Selector.TextSelectors);
                    break;
            }
            _RefreshSelector();
        }

        /// <summary>
        /// Every branch that reaches this method has just filled fSelectors, so the First call here
        /// finds an item.
        /// </summary>
        private void _RefreshSelector()
        {
            // The view is refreshed and its current item moved first, so the selector list shown
            // in the view is in step with the Selector property set on the next line.
            Selectors.Refresh();
            Selectors.MoveCurrentToFirst();
            Selector = fSelectors.First();
        }
    }
}
