/*
 * Presents one lookup-type property as a pick list whose entries are ChoiceItem objects built from
 * NamedValue pairs and sorted by Value. Nothing is shown until Load runs, either directly or once
 * through Initialize from Property.Choices. Reset copies the property's stored keys into the
 * selection, and Update writes the selection back to Property.InputValue; both do nothing before
 * the first Load. A single-value property keeps its choice in SelectedItem. A multi-value property
 * uses each ChoiceItem's IsSelected flag and mirrors the result into SelectedText.
 */
#region Imports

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

#endregion

namespace DalveRo.SPO.App.View.Metadata
{
  internal sealed class LookupPropertyItem : PropertyItem
  {
    #region Public properties

    public string StateHint
    {
      get
      {
        return fStateHint;
      }
      set
      {
        if (SetProperty(ref fStateHint, value))
        {
          OnPropertyChanged(nameof(StateHint));
        }
      }
    }

    public ICollectionView Choices { get; private set; }

    public ChoiceItem SelectedItem
    {
      get
      {
        return fSelectedItem;
      }
      set
      {
        if (SetProperty(ref fSelectedItem, value))
        {
          OnPropertyChanged(nameof(SelectedItem));
        }
      }
    }

    /// <summary>
    /// Filled only for multi-value properties, from the values of the checked items; a value
    /// containing "ChoiceItem" is ignored and the previous text is kept.
    /// </summary>
    public string SelectedText
    {
      get
      {
        return fSelectedText;
      }
      set
      {
        if (value?.Contains("ChoiceItem") == true)
        {
          return;
        }

        if (SetProperty(ref fSelectedText, value))
        {
          OnPropertyChanged(nameof(SelectedText));
        }
      }
    }

    /// <summary>
    /// Evaluated fresh on each read, so it always reflects the current IsSelected flags.
    /// </summary>
    public IEnumerable<ChoiceItem> SelectedItems
    {
      get { return fChoices.Where(c => c.IsSelected).ToArray(); }
    }

    public string RefreshHint
    {
      get
      {
        if (!fLoaded)
        {
          return "Load lookup values";
        }

        return "Refresh";
      }
    }

    public bool IsLoaded
    {
      get
      {
        return fLoaded;
      }
      set
      {
        if (SetProperty(ref fLoaded, value))
        {
          OnPropertyChanged(nameof(IsLoaded));
          OnPropertyChanged(nameof(RefreshHint));

          // Choices is reported as changed only on the false-to-true transition; a later Load
          // while already loaded replaces the view without this notification.
          if (value)
          {
            OnPropertyChanged(nameof(Choices));
          }
        }
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// A null argument leaves the current choices and IsLoaded untouched.
    /// </summary>
    public void Load(IEnumerable<NamedValue> items)
    {
      if (items == null)
      {
        return;
      }

      var iChoices = items.OrderBy(item => item.Value)
                          .Select(item => new ChoiceItem { Item = item })
                          .ToArray();
      //finalize the list of choices
      if (!Property.Required && !Multiple)
      {
        var iChoices2 = new List<ChoiceItem> { ChoiceItem.Empty };
        iChoices2.AddRange(iChoices);
        fChoices.ReplaceRange(iChoices2);
      }
      else
      {
        fChoices.ReplaceRange(iChoices);
      }

      // A new view is created on every Load, and MoveCurrentTo(null) leaves no entry current.
      Choices = new ListCollectionViewEx(fChoices);
      Choices.MoveCurrentTo(null);
      // IsLoaded must be set before Reset, because _ResetCore returns early while it is false.
      IsLoaded = true;

      Reset();
    }

    /// <summary>
    /// fInitialized makes repeated calls load Property.Choices only once.
    /// </summary>
    public void Initialize()
    {
      if (!fInitialized)
      {
        fInitialized = true;
        Load(Property.Choices);
      }
    }

    #endregion

    #region Construction

    public LookupPropertyItem(IProperty prop)
      : base(prop)
    {
      StateHint = DisplayValue;
      // Only multi-value items watch their choices, because only they rebuild SelectedText from
      // the IsSelected flags.
      if (Multiple)
      {
        _InstallListener();
      }
    }

    private void _InstallListener()
    {
      if (fListenerInstalled)
      {
        return;
      }

      fListenerInstalled = true;
      // Subscribes each ChoiceItem that enters fChoices through CollectionChanged and unsubscribes
      // each one that leaves it.
      fChoices.CollectionChanged += (sender, e) =>
      {
        if (e.OldItems != null)
        {
          foreach (ChoiceItem c in e.OldItems)
          {
            c.PropertyChanged -= _ItemPropertyChanged;
          }
        }
        if (e.NewItems != null)
        {
          foreach (ChoiceItem c in e.NewItems)
          {
            c.PropertyChanged += _ItemPropertyChanged;
          }
        }
      };
    }

    private void _ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(ChoiceItem.IsSelected) && sender is ChoiceItem)
      {
        _UpdateSelectedText();
      }
    }

    #endregion

    #region Private methods

    override private protected void _UpdateCore()
    {
      if (!IsLoaded)
      {
        return;
      }

      if (Multiple)
      {
        // Writes an array of the checked NamedValue items, which is empty when nothing is checked.
        Property.InputValue = SelectedItems?.Select(sel => sel.Item).ToArray();
      }
      else
      {
        // Writes null when no item is selected.
        Property.InputValue = SelectedItem?.Item;
      }
    }

    override private protected void _ResetCore()
    {
      if (!IsLoaded)
      {
        return;
      }
      var iKeys = Property.ValueKeys;
      // Items are matched by Item.Name against the property's stored keys.
      fChoices.ForEach(c => c.IsSelected = iKeys.Contains(c.Item.Name));
      if (!Multiple)
      {
        // A single-value property takes the first matching item, or null if none matches.
        SelectedItem = fChoices.FirstOrDefault(c => c.IsSelected);
      }
    }

    private void _UpdateSelectedText()
    {
      var iSelected = SelectedItems.Select(c => c.Item.Value).ToArray();
      // For example, checked values "Red" and "Blue" give "Red;Blue".
      SelectedText = iSelected.JoinAll(";");
    }

    #endregion

    #region Private fields

    private string fStateHint;
    private readonly ObservableCollection<ChoiceItem> fChoices = new ObservableCollection<ChoiceItem>();
    private ChoiceItem fSelectedItem;
    private string fSelectedText = string.Empty;
    private bool fLoaded;
    private bool fInitialized;
    private bool fListenerInstalled;

    #endregion
  }
}
