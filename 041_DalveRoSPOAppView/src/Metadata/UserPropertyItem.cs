/*
 * Lets the user edit an IProperty by choosing from a list of named values. Load sorts the values
 * into choices and marks the item loaded, then Reset selects each choice whose Name is among
 * Property.ValueKeys. Update writes the selection back to Property.InputValue. For multi-value
 * properties a listener follows each choice's IsSelected and rebuilds SelectedText. Until Load has
 * run, update and reset do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Metadata
{
	internal sealed class UserPropertyItem : PropertyItem
	{
		public UserPropertyItem(IProperty prop) : base(prop)
		{
			Choices = new ListCollectionViewEx(fChoices);
			StateHint = DisplayValue;
			if (Multiple)
				_InstallListener();
		}

		public string StateHint { get { return fStateHint; } set
		{
			if (SetProperty(ref fStateHint, value))
				OnPropertyChanged(nameof(StateHint));
		} }

		public ICollectionView Choices { get; private set; }

		public ChoiceItem SelectedItem { get { return fSelectedItem; } set
		{
			if (SetProperty(ref fSelectedItem, value))
				OnPropertyChanged(nameof(SelectedItem));
		} }

		public string SelectedText { get { return fSelectedText; } set
		{
			// Text containing the type name ChoiceItem is ignored and the previous text is kept.
			if(value?.Contains(nameof(ChoiceItem)) == true)
				return;

			if (SetProperty(ref fSelectedText, value))
				OnPropertyChanged(nameof(SelectedText));
		} }

		public IEnumerable<ChoiceItem> SelectedItems => fChoices.Where(c => c.IsSelected).ToArray();

		public string RefreshHint => fLoaded ? "Refresh" : "Load user values";

		public bool IsLoaded { get { return fLoaded; } set
		{
			if (SetProperty(ref fLoaded, value))
			{
				OnPropertyChanged(nameof(IsLoaded));
				OnPropertyChanged(nameof(RefreshHint));

				// Choices is announced only when the item becomes loaded, not when it goes back to
				// unloaded.
				if (value)
					OnPropertyChanged(nameof(Choices));
			}
		} }

		public void Load(IEnumerable<NamedValue> items)
		{
			if (items == null)
				return;

			var choices = items.OrderBy(item => item.Value)
				.Select(item => new ChoiceItem { Item = item })
				.ToArray();

			// For an optional single-value property, values b and a load as [Empty, a, b], so the
			// user can pick no value. A required or multi-value property gets just [a, b].
			if (!Property.Required && !Multiple)
			{
				var choices2 = new List<ChoiceItem> { ChoiceItem.Empty };
				choices2.AddRange(choices);
				fChoices.ReplaceRange(choices2);
			}
			else
			{
				fChoices.ReplaceRange(choices);
			}

			// No choice is left as the view's current item until Reset has set the selection.
			Choices.MoveCurrentTo(null);
			IsLoaded = true;
			Reset();
		}

		public void Initialize()
		{
			// The flag is set before loading, so later calls do nothing even when Property.Choices
			// was null and nothing was loaded.
			if (!fInitialized)
			{
				fInitialized = true;
				Load(Property.Choices);
			}
		}

		private void _InstallListener()
		{
			if (fListenerInstalled)
				return;

			fListenerInstalled = true;

			fChoices.CollectionChanged += (sender, e) =>
			{
				if (e.OldItems != null)
				{
					foreach(ChoiceItem c in e.OldItems)
						c.PropertyChanged -= _ItemPropertyChanged;
				}

				if (e.NewItems != null)
				{
					foreach (ChoiceItem c in e.NewItems)
						c.PropertyChanged += _ItemPropertyChanged;
				}
			};
		}

		private void _ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == nameof(ChoiceItem.IsSelected) && sender is ChoiceItem)
				_UpdateSelectedText();
		}

		private protected override void _UpdateCore()
		{
			if (!IsLoaded)
				return;

			// A multi-value property gets an array of the selected values, which is empty when
			// none is chosen. A single-value property gets the one selected value, or null.
			if (Multiple)
				Property.InputValue = SelectedItems?.Select(sel => sel.Item).ToArray();
			else
				Property.InputValue = SelectedItem?.Item;
		}

		private protected override void _ResetCore()
		{
			if (!IsLoaded)
				return;

			var keys = Property.ValueKeys;
			fChoices.ForEach(c => c.IsSelected = keys.Contains(c.Item.Name));

			// A single-value property takes the first matching choice as its selected item.
			if (!Multiple)
				SelectedItem = fChoices.FirstOrDefault(c => c.IsSelected);
		}

		private void _UpdateSelectedText()
		{
			var selected = SelectedItems.Select(c => c.Item.Value).ToArray();
			// For example, selected values A and B give the text "A;B".
			SelectedText = selected.JoinAll(";");
		}

		private string fStateHint;
		private ChoiceItem fSelectedItem;
		private bool fLoaded;
		private bool fInitialized;
		private bool fListenerInstalled;
		private readonly ObservableCollection<ChoiceItem> fChoices = new ObservableCollection<ChoiceItem>();
		private string fSelectedText = string.Empty;
	}
}
