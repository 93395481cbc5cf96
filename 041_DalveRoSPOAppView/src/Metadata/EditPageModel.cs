/*
 * A view model for editing the writable properties of a property set. Initialize turns the
 * non-read-only properties into property items with _Create, and shows them through a collection
 * view sorted by DisplayName. Picking another SelectedType rebuilds the items from every property,
 * keeping only that content type's fields. Lookup and user items ask for their data over the
 * pub/sub channel, and the replies come back to the matching item. Update pushes each item's edits
 * and then publishes UpdateProperties, which carries a content type only when the selection
 * differs from the original.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Service;
using DalveRo.Kit.Extensions;

using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Metadata;
using FieldType = DalveRo.SPO.Domain.Metadata.FieldType;
using DalveRo.SPO.Domain.ContentType;

namespace DalveRo.SPO.App.View.Metadata
{

  internal sealed class EditPageModel : BindableBase, IPurgeable
  {

    #region IPurgeable members

    /// <summary>
    /// Purges the pub/sub subscriptions and drops the view callback before Nullify runs, so fPubsub
    /// is still usable for its own purge.
    /// </summary>
    public void Purge()
    {
      fPubsub?.Purge();
      QueryViewState = null;
      this.Nullify();
    }

    #endregion

    #region Transient data members

    /// <summary>
    /// Sent as the source of every request; the handlers compare OriginalSource with it and ignore
    /// replies to other senders.
    /// </summary>
    private readonly string fId = "EditPageModel".Id();

    private readonly IPubSub fPubsub;
    private readonly IShellService fShell;

    private IContentType fContentType;

    /// <summary>
    /// Holds the value QueryViewState returned at the last Update, and LoadViewState hands it back;
    /// it stays null until Update has run.
    /// </summary>
    private double? fOffset;

    /// <summary>
    /// Keeps the full property list so that a content type change can filter it again without
    /// reinitializing.
    /// </summary>
    private IEnumerable<IProperty> fAllProperties;

    private ObservableCollection<IContentType> fContentTypes =
      new ObservableCollection<IContentType>();

    private readonly SortDescription fSortDesc =
      new SortDescription("DisplayName", ListSortDirection.Ascending);
    private ObservableCollection<PropertyItem> fPropertyItems =
      new ObservableCollection<PropertyItem>();

    private readonly List<PropertyItem> fSelectedItems = new List<PropertyItem>();
    private PropertyItem fSelectedItem;

    #endregion

    #region ctors

    public EditPageModel(IPubSub pubsub, IShellService shell)
    {
      fPubsub = pubsub;
      fShell = shell;

      _Subscribe();
    }

    #endregion

    #region Public properties

    public dynamic Nls { get; set; }

    public ICollectionView ContentTypes { get; private set; }

    private IContentType fSelectedType;
    public IContentType SelectedType
    {
      get { return fSelectedType; }
      set
      {
        if (SetProperty(ref fSelectedType, value))
        {
          _RefreshWithContentType();
          OnPropertyChanged();
        }
      }
    }

    public ICollectionView PropertyItems { get; private set; }

    public PropertyItem SelectedItem
    {
      get { return fSelectedItem; }
      set
      {
        if (SetProperty(ref fSelectedItem, value))
        {
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// The setter never replaces the backing list. It clears it and copies the new content in, so
    /// null leaves it empty, and any element that is not a PropertyItem makes Cast throw.
    /// </summary>
    public System.Collections.IList SelectedItems
    {
      get
      {
        return fSelectedItems;
      }
      set
      {
        if (fSelectedItems == null) return;

        fSelectedItems.Clear();

        if (value != null)
        {
          fSelectedItems.ReplaceRange(value.Cast<PropertyItem>());
        }
      }
    }

    /// <summary>
    /// Each read builds a new command object.
    /// </summary>
    public ICommand RefreshLookupCommand
    {
      get
      {
        return new DelegateCommand<LookupPropertyItem>(_RefreshLookup);
      }
    }

    public ICommand RefreshUsersCommand
    {
      get
      {
        return new DelegateCommand<UserPropertyItem>(_RefreshUser);
      }
    }

    public ICommand UpdateCommand { get; private set; }
    public ICommand RevertCommand
    {
      get
      {
        return new DelegateCommand(_Revert);
      }
    }

    public ICommand DiscardCommand
    {
      get
      {
        return new DelegateCommand(_Discard);
      }
    }

    public ICommand CloseCommand { get; private set; }

    public Func<double?> QueryViewState { get; set; }

    public Func<double?> LoadViewState
    {
      get
      {
        return () => fOffset;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Can be called again: the items are rebuilt every time, but the views, content types and
    /// commands are set up only on the first call. UpdateCommand keeps the set passed first.
    /// </summary>
    public void Initialize(IPropertySet propset, Action close)
    {
      fAllProperties = propset.AllProperties;

      _InitializeItems(propset.Properties);
      _InitializeOnce(propset, close);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Read-only properties get no item; the items replace the collection in one step, so the
    /// sorted view refreshes once.
    /// </summary>
    private void _InitializeItems(IEnumerable<IProperty> props)
    {
      bool select(IProperty p) => !p.ReadOnly;

      var items = props.Where(select)
        .Select(_Create)
      .ToArray();

      fPropertyItems.ReplaceRange(items);
    }

    /// <summary>
    /// Chooses the item class from BaseType, for example MultiChoice gives a ChoicePropertyItem.
    /// Lookup and user items are initialized before they are returned, and any unlisted type
    /// becomes a TypedPropertyItem.
    /// </summary>
    internal static PropertyItem _Create(IProperty p)
    {
      switch (p.BaseType)
      {
        case FieldType.Choice:
        case FieldType.MultiChoice:
        case FieldType.OutcomeChoice:
          return new ChoicePropertyItem(p);

        case FieldType.Lookup:
          var lpi = new LookupPropertyItem(p); lpi.Initialize();
          return lpi;

        case FieldType.TaxonomyFieldType:
          return new TaxonomyPropertyItem(p);

        case FieldType.URL:
          return new UrlPropertyItem(p);

        case FieldType.User:
          var upi = new UserPropertyItem(p); upi.Initialize();
          return upi;

        default:
          return new TypedPropertyItem(p);
      }
    }

    /// <summary>
    /// PropertyItems being null marks the first call. The selected type is written through its
    /// field, so the setter's refilter does not run here. fContentType keeps the original type for
    /// _Update to compare against.
    /// </summary>
    private void _InitializeOnce(IPropertySet props, Action close)
    {
      if (PropertyItems == null)
      {
        fContentTypes.ReplaceRange(props.ContentTypes);

        ContentTypes = new ListCollectionViewEx(fContentTypes);

        fContentType = fSelectedType = props.ContentType;

        PropertyItems = new ListCollectionViewEx(fPropertyItems);
        PropertyItems.SortDescriptions.Add(fSortDesc);

        OnPropertyChanged("PropertyItems");

        UpdateCommand = new DelegateCommand(() => _Update(props));
        CloseCommand = new DelegateCommand(close);
      }
    }
  
    /// <summary>
    /// Marks the item as loading and publishes a request; _Handle(LookupItemsFetched) later fills
    /// the item.
    /// </summary>
    private void _RefreshLookup(LookupPropertyItem item)
    {
      item.StateHint = Nls.Loading;
      item.IsLoaded = false;

      fPubsub.Publish(new RequestLookupItems(fId, item.Property));
    }
   
    private void _RefreshUser(UserPropertyItem item)
    {
      item.StateHint = Nls.Loading;
      item.IsLoaded = false;

      fPubsub.Publish(new RequestUsers(fId, item.Property));
    }

    /// <summary>
    /// Reads the view state before the items update. ctype example: original A with B selected
    /// sends B, while A still selected sends null.
    /// </summary>
    private void _Update(IPropertySet props)
    {
      fOffset = QueryViewState?.Invoke();

      fPropertyItems.ForEach(item => item.Update());

      var ctype = (fContentType != fSelectedType) ? fSelectedType : null;

      fPubsub.Publish(new UpdateProperties(fId, ctype, props));
    }

    /// <summary>
    /// Resets only the items currently selected; _Discard resets all of them, and only after the
    /// user confirms.
    /// </summary>
    private void _Revert()
    {
      fSelectedItems.ForEach(item => item.Reset());
    }

    private void _Discard()
    {
      if (fShell.YesNoMessageBox(Nls.AskForDiscard))
      {
        fPropertyItems.ForEach(item => item.Reset());
      }
    }

    #endregion

    #region Message handling

    private void _Subscribe()
    {
      fPubsub.Subscribe<LookupItemsFetched>(_Handle)
        .Subscribe<UsersFetched>(_Handle);
    }

    /// <summary>
    /// The item is found by the same Property instance. If the first match is not a
    /// LookupPropertyItem, the as-cast gives null and nothing is loaded.
    /// </summary>
    private void _Handle(LookupItemsFetched e)
    {
      if (e.OriginalSource != fId) return;

      var prop = e.Property;
      var items = e.Items;

      var pi = fPropertyItems
        .FirstOrDefault(i => i.Property == prop) as LookupPropertyItem;

      pi?.Load(items);
    }

    private void _Handle(UsersFetched e)
    {
      if (e.OriginalSource != fId) return;

      var prop = e.Property;
      var items = e.Items;

      var pi = fPropertyItems
        .FirstOrDefault(i => i.Property == prop) as UserPropertyItem;

      pi?.Load(items);
    }

    #endregion

    #region Content type changed handling

    /// <summary>
    /// A null type shows every writable property. Otherwise a property is kept only when its
    /// InternalName appears in the type's FieldNames.
    /// </summary>
    private void _RefreshWithContentType()
    {
      if (fSelectedType == null)
      {
        _InitializeItems(fAllProperties);
      }
      else
      {
        var names = fSelectedType.FieldNames;

        var props = fAllProperties.Where(p => names.Contains(p.InternalName));

        _InitializeItems(props);
      }

    }

    #endregion

  }
}
