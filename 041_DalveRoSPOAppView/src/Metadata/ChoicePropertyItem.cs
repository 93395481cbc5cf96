/*
 * Edit model for a choice property that keeps a list of ChoiceItem rows and a semicolon-separated
 * text in step. Construction loads the property's choices once, ending in Reset, and then sets the
 * text from the display value. For multi-value properties, each row's IsSelected change rebuilds
 * the text from the selected rows. With fill-in allowed, a text change reselects rows from its
 * tokens, and fUpdateLock stops that text-to-rows path from re-entering. _UpdateCore writes the
 * text, or its tokens, back to the property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class ChoicePropertyItem : PropertyItem
    {
        private readonly ObservableCollection<ChoiceItem> fChoices = new ObservableCollection<ChoiceItem>();
        private IEnumerable<string> fChoiceValues = Array.Empty<string>();
        private bool fUpdateLock;
        private ChoiceItem fSelectedItem;
        private string fSelectedText = string.Empty;
        private bool fInitialized;
        private bool fListenerInstalled;

        /// <summary>
        /// The listener goes in before Initialize so its CollectionChanged handler is in place when
        /// _Load fills the rows.
        /// </summary>
        public ChoicePropertyItem(IProperty prop) : base(prop)
        {
            if (Multiple)
                _InstallListener();

            Initialize();
            SelectedText = prop.DisplayValue as string;
        }

        #region Public properties

        public ICollectionView Choices { get; private set; }

        public ChoiceItem SelectedItem
        {
            get { return fSelectedItem; }
            set
            {
                if (SetProperty(ref fSelectedItem, value, nameof(SelectedItem)))
                    OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public string SelectedText
        {
            get { return fSelectedText; }
            set
            {
                // A value whose text contains "ChoiceItem" is dropped. The text stays unchanged
                // and no notification is raised.
                if (value?.Contains("ChoiceItem") == true)
                {
                    return;
                }
                if (SetProperty(ref fSelectedText, value, nameof(SelectedText)))
                {
                    // Under the lock the field is still updated, but selections are not resynced
                    // and the extra notification is skipped.
                    if (fUpdateLock)
                        return;

                    if (FillInChoice)
                        _SyncSelections();
                    OnPropertyChanged(nameof(SelectedText));
                }
            }
        }

        /// <summary>
        /// For example, with choices A, B and C and text "A;C", rows A and C become selected and B
        /// is cleared. Each IsSelected change runs _UpdateSelectedText, which may rewrite the text
        /// while the lock is held.
        /// </summary>
        private void _SyncSelections()
        {
            if (!Multiple)
                return;
            try
            {
                fUpdateLock = true;
                var vals = (fSelectedText ?? string.Empty).Tokenize(';');
                fChoices.ForEach(c => c.IsSelected = vals.Contains(c.Item.Value));
            }
            finally
            {
                fUpdateLock = false;
            }
        }

        /// <summary>
        /// A snapshot in row order, which is sorted by name. The Empty row is never in it for
        /// multi-value items.
        /// </summary>
        public IEnumerable<ChoiceItem> SelectedItems => fChoices.Where(c => c.IsSelected).ToArray();

        #endregion

        #region Public methods

        /// <summary>
        /// Only the first call loads choices; later calls do nothing.
        /// </summary>
        public void Initialize()
        {
            if (!fInitialized)
            {
                fInitialized = true;
                _Load(Property.Choices);
            }
        }

        #endregion

        #region Private methods

        private void _InstallListener()
        {
            if (fListenerInstalled)
                return;

            fListenerInstalled = true;

            // Subscriptions follow the rows, so removed rows stop driving the text and added rows
            // start.
            fChoices.CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (ChoiceItem item in e.OldItems)
                        item.PropertyChanged -= _ItemPropertyChanged;
                }
                if (e.NewItems != null)
                {
                    foreach (ChoiceItem item in e.NewItems)
                        item.PropertyChanged += _ItemPropertyChanged;
                }
            };
        }

        private void _ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected" &&
                sender is ChoiceItem)
                _UpdateSelectedText();
        }

        /// <summary>
        /// Multi-value stores the text's tokens, or null when there are none. Single-value stores
        /// the trimmed text.
        /// </summary>
        private protected override void _UpdateCore()
        {
            if (Multiple)
            {
                Property.InputValue = SelectedValues.IsEmpty() ? null : SelectedValues;
            }
            else
            {
                Property.InputValue = SelectedText?.Trim();
            }
        }

        /// <summary>
        /// With fill-in, the display value drives the text, and a single choice selects the row
        /// whose Item matches it. Otherwise rows are selected where their Name is among the
        /// property's ValueKeys, and a single choice takes the first selected row.
        /// </summary>
        private protected override void _ResetCore()
        {
            if (FillInChoice)
            {
                SelectedText = DisplayValue;
                if (!Multiple)
                    SelectedItem = fChoices.FirstOrDefault(c => c.Item.Match(DisplayValue));
            }
            else
            {
                var keys = Property.ValueKeys;
                fChoices.ForEach(c => c.IsSelected = keys.Contains(c.Item.Name));
                if (!Multiple)
                    SelectedItem = fChoices.FirstOrDefault(c => c.IsSelected);
            }
        }

        private void _Load(IEnumerable<NamedValue> items)
        {
            if (items == null)
                return;
            // Rows are sorted by Name, while fChoiceValues keeps the values in source order. It is
            // used only to tell free text apart from known choices.
            var cis = items.OrderBy(item => item.Name).Select(item => new ChoiceItem {Item = item}).ToArray();
            fChoiceValues = items.Select(item => item.Value).ToArray();
            // Only optional single-choice properties get the Empty row in front, giving a way to
            // pick no value.
            if (!Property.Required && !Multiple)
            {
                var list = new List<ChoiceItem> {ChoiceItem.Empty};
                list.AddRange(cis);
                fChoices.ReplaceRange(list);
            }
            else
            {
                fChoices.ReplaceRange(cis);
            }
            // A new view is built on each load with no current item. Reset then applies the
            // property's stored value.
            Choices = new ListCollectionViewEx(fChoices);
            Choices.MoveCurrentTo(null);
            Reset();
        }

        private void _UpdateSelectedText()
        {
            if (!Multiple)
                return;

            var arr = SelectedItems.Select(c => c.Item.Value).ToArray();
            if (FillInChoice)
            {
                // For example, with choices A and B and text "A;X", selecting B gives ["A","B"]
                // plus free text ["X"], so the text becomes "A;B;X".
                var freeTexts = SelectedValues.Except(fChoiceValues).ToArray();
                SelectedText = arr.Concat(freeTexts).JoinAll(";");
                return;
            }
            SelectedText = arr.JoinAll(";");
        }

        private IEnumerable<string> SelectedValues => SelectedText.Tokenize(';');

        #endregion
    }
}
