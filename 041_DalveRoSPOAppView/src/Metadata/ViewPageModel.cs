/*
 * Backs the properties page. Initialize(input) stores the MetadataInput whose PropertiesViewAll
 * flag decides which items pass the filter. The second Initialize builds a filtered collection
 * view of PropertyItems and the commands. The grouping choice switches between sorting by display
 * name and grouping by Group. Update replaces the field names, re-sorts and refreshes. fInput must
 * be set before the filter or ViewAllProps is used, or they throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Metadata;


namespace DalveRo.SPO.App.View.Metadata
{
  internal sealed class ViewPageModel : BindableBase, IPurgeable
  {
    /// <summary>
    /// Both descriptions are built once and re-added whenever grouping or sorting is reset.
    /// </summary>
    private PropertyGroupDescription fGroupDesc = new PropertyGroupDescription(nameof(PropertyItem.Group));
    private SortDescription fSortDesc = new SortDescription(nameof(PropertyItem.DisplayName), ListSortDirection.Ascending);

    private PropertyItem fSelectedItem;

    /// <summary>
    /// An index into Groupings: 0 sorts by name, any other value groups by Group.
    /// </summary>
    private int fSelectedGrouping;

    /// <summary>
    /// SelectedItems never replaces this list, only its contents, so _Copy always reads the latest
    /// selection.
    /// </summary>
    private List<PropertyItem> fSelectedItems = new List<PropertyItem>();


    private MetadataInput fInput;


    private IEnumerable<string> fViewFieldNames;


    public ViewPageModel()
    { }


    public void Purge()
    {
      EditCommand = null; CloseCommand = null;

      this.Nullify();
    }


    public object Nls { get; set; }


    public string ContentTypeName { get; private set; }


    public ICollectionView PropertyItems { get; private set; }


    public PropertyItem SelectedItem
    {
      get => fSelectedItem;

      set { if (SetProperty(ref fSelectedItem, value)) OnPropertyChanged(nameof(SelectedItem)); }
    }


    public IList SelectedItems { get => fSelectedItems; set {
        
        // Once the list is null, assignments are ignored.
        if(fSelectedItems == null) return;
                                                         
        fSelectedItems.Clear();                                          
                                                         
        // Every element must be a PropertyItem, because Cast throws on anything else.
        if(value != null) fSelectedItems.ReplaceRange(value.Cast<PropertyItem>());
      }
    }


    public IEnumerable<string> Groupings { get; private set; }


    public int SelectedGrouping
    {
      get => fSelectedGrouping;

      set { if(SetProperty(ref fSelectedGrouping, value)) { _UpdateGrouping(); OnPropertyChanged(nameof(SelectedGrouping)); } }
    }


    public bool ViewAllProps
    {
      get => fInput.PropertiesViewAll;

      // The flag is written back into the shared input, and the refresh runs _Select again for
      // every item.
      set { if(fInput.PropertiesViewAll != value) { fInput.PropertiesViewAll = value; _UpdateViewProps(); OnPropertyChanged(nameof(ViewAllProps)); } }
    }


    /// <summary>
    /// True only when Initialize got a non-null edit callback.
    /// </summary>
    public bool CanEdit { get => EditCommand != null; }                          


    public ICommand CopyCommand { get => new DelegateCommand(_Copy); }


    public ICommand SelectViewPropsCommand { get; private set; }


    public ICommand EditCommand { get; private set; }                                


    public ICommand CloseCommand { get; private set; }

    /// <summary>
    /// Each read returns a new predicate over _Select; the collection view and ViewPage's filter
    /// both use it.
    /// </summary>
    public Predicate<object> Select => new Predicate<object>(_Select);


    public void Initialize(MetadataInput input) => fInput = input;

    /// <summary>
    /// Shows the properties of one object; with no edit callback (a folder, or no right to edit)
    /// CanEdit stays false.
    /// </summary>
    public void Initialize(IPropertySet props, IEnumerable<string> viewFieldNames, Action select, Action<IPropertySet> edit, Action close)
    {
      ContentTypeName = props.ContentType?.Name;
      // EditPageModel._Create turns each property into a PropertyItem, and the view filters with
      // Select from the start.
      PropertyItems = new ListCollectionViewEx(props.Properties.Select(EditPageModel._Create).ToList()) { Filter = Select };
      // Index 0, the empty name, means no grouping and index 1 means group by Group, matching
      // SelectedGrouping.
      Groupings = new[] { string.Empty, nameof(PropertyItem.Group) };
      SelectViewPropsCommand = new DelegateCommand(select);
      EditCommand = edit == null ? null : new DelegateCommand(() => edit(props));
      CloseCommand = new DelegateCommand(close);
      fViewFieldNames = viewFieldNames;

      // The grouping is applied before bindings are notified, so the first render is already
      // sorted or grouped.
      _UpdateGrouping();
      OnAllPropertiesChanged();
    }

    public void Update(IEnumerable<string> viewFieldNames)
    {
      // An empty list leaves the current names and view untouched.
      if(!viewFieldNames.IsEmpty()) { fViewFieldNames = viewFieldNames; _UpdateSorter(); _UpdateViewProps(); }
    }


    private void _Copy()
    {
      // With an empty selection nothing is copied. Otherwise each item's ToString is joined
      // through JoinLines with ";" and placed on the clipboard as Unicode text.
      if(!fSelectedItems.IsEmpty()) System.Windows.Clipboard.SetText(fSelectedItems.Select(item => item.ToString()).ToArray().JoinLines(";"), TextDataFormat.UnicodeText);
    }


    private void _UpdateGrouping()
    {
      PropertyItems.GroupDescriptions.Clear(); PropertyItems.SortDescriptions.Clear();

      // For example, SelectedGrouping 0 leaves a single ascending DisplayName sort; 1 adds the
      // Group description and leaves no sort.
      if(fSelectedGrouping == 0) { PropertyItems.SortDescriptions.Add(fSortDesc); return; }
      
      PropertyItems.GroupDescriptions.Add(fGroupDesc);
    }


    private void _UpdateSorter()
    {
      // This re-adds the name sort even while grouping is active.
      PropertyItems.SortDescriptions.Clear();

      PropertyItems.SortDescriptions.Add(fSortDesc);
    }


    private void _UpdateViewProps() => PropertyItems.Refresh();
    
    /// <summary>
    /// With view-all off, an item whose DisplayValue fails HasValue is hidden, and so is any object
    /// that is not a PropertyItem.
    /// </summary>
    private bool _Select(object obj)=> fInput.PropertiesViewAll || obj is PropertyItem item && item.DisplayValue.HasValue();
    
  }
}
