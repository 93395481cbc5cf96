/*
 * Shows the results of a query as a list: each QueryExecuted event turns the returned objects into
 * ResultItems sorted by score, highest first, and exposes them through the default collection view
 * with a count summary. The view's selection is copied into a private list. That list decides
 * which context menu entries are offered, from the object's version and lock state, and which item
 * the double-click and menu actions use. Every action, drag and refresh is published as a message
 * on the services' pub/sub bus. Initialize(id, select) supplies the trigger id and selection
 * callback. After Purge, the bus and selection state are gone and the model must not be used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Taskman.Commands;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Taskman
{
  internal sealed class ResultsPageModel : BindableBase, IPurgeable, IObjectListView, IContextAware, IDragSource
  {
    // Methods
    public ResultsPageModel(IServices services, ObjectMenu factory, ObjectListMenu menu)
    {
      fServices = services;
      fMenu = menu;

      // The menu gets _Handle as its callback, so a chosen menu entry acts on the first selected
      // item.
      fMenu.Initialize(factory, _Handle);

      // Must come after fServices is set, because building the Nls texts reads the services.
      _Initialize();
    }

    public void Purge()
    {
      this.Purged = true;
      // Because fServices is nulled below, a second Purge skips purging the bus instead of
      // dereferencing null.
      if (fServices != null)
      {
        _PubSub.Purge();
        fServices = null;
      }

      fSelectedItems = null;
      fSelect = null;
    }

    // Properties
    private IPubSub _PubSub
    {
      get
      {
        return fServices.PubSub;
      }
    }

    private IImages _Images
    {
      get
      {
        return fServices.Images;
      }
    }

    private INls _Nls
    {
      get
      {
        return fServices.Nls;
      }
    }

    public object Nls { get; private set; }

    public string Summary { get; private set; }

    public ICollectionView ObjectsView
    {
      get
      {
        // GetDefaultView hands out the same view for the same fItems instance, so ReplaceRange and
        // Clear show up without creating a new view.
        return CollectionViewSource.GetDefaultView(fItems);
      }
    }


    public object Menu
    {
      get
      {
        return fMenu;
      }
    }

    public ICommand SaveCommand { get; private set; }

    public ICommand ConfigCommand { get; private set; }

    public ICommand RefreshCommand { get; private set; }


    
    public IList<Field> FixedFields
    {
      get
      {
        // A new array is built on every read. The lock and content type columns carry only a sort
        // path, and all five columns are made non-movable.
        return new[]
        {
          new Field
          {
            SortPath = "ViewData[Lock]"
          },
          new Field
          {
            SortPath = "ViewData[a_content_type]"
          },
          _PropField("object_name"),
          _PropField("score"),
          _PropField("r_modify_date")
        }.ForEach(f => f.Movable = false) as IList<Field>;
      }
    }
    
    public IEnumerable<Field> Fields { get; private set; }

    public bool MenuVisible
    {
      get
      {
        return fMenu.IsVisible;
      }
    }

    // IObjectListView 
    public void Select(System.Collections.IList selectedItems)
    {
      fSelectedItems.Clear();
      // Cast fails if the view passes anything other than ResultItems.
      fSelectedItems.AddRange(selectedItems.Cast<ResultItem>());
      // The callback receives a fresh Selection snapshot, so later list changes do not alter it.
      fSelect?.Invoke(_Selection);
    }

    public void DefaultAction(object selectedItem)
    {
      var item = selectedItem as ResultItem;
      if (item == null || item.Object == null)
        return;

      // A null action means no handler decided between edit and view, so nothing runs.
      var action = _EditOrView(item);
      if (action != null)
        _Execute(action, item.Object);
    }

    public bool Purged { get; private set; }

    public void PreviewContext(object context)
    {
      var item = fSelectedItems.FirstOrDefault();
      var obj = item == null ? null : item.Object;
      if (obj == null)
        return;

      // Entries are collected by action name, and "Properties" is offered in every case.
      var s = new List<string>();
      s.Add("Properties");

      if (obj.IsCurrent)
      {
        switch (obj.Lock)
        {
          case CmsLock.Editor:
            // A handler fills EditingPath during the synchronous publish. Edit and Checkin are
            // offered only when a local editing path comes back, while CancelCheckout is always
            // offered for an editor lock.
            var path = new FindFilePath
            {
              ObjectId = obj.Id.ObjectId
            };
            _PubSub.Publish(path);
            if (path.EditingPath.HasValue())
            {
              s.Add("Edit");
              s.Add("Checkin");
            }
            s.Add("CancelCheckout");
            break;

          case CmsLock.Remote:
            s.Add("View");
            s.Add("ViewRemote");
            break;

          // An unlocked current version can be edited, viewed or checked out.
          default:
            s.Add("Edit");
            s.Add("View");
            s.Add("ViewRemote");
            s.Add("Checkout");
            break;
        }
      }
      else
      {
        // Non-current versions can only be viewed.
        s.Add("View");
        s.Add("ViewRemote");
      }

      // The VDM view entries follow plain View, so an editor-locked object never gets them.
      if (obj.IsVdm() && s.Contains("View"))
      {
        s.Add("ViewVdm");
        s.Add("ViewVdmRemote");
      }

      fMenu.Update(CmsType.Document, s, false);
    }

    public bool CanDrag(object data)
    {
      var obj = (data as ResultItem)?.Object;
      // Only documents can be dragged; folders or items without an object are refused.
      return obj != null && obj.IsDocument;
    }

    public object StartDrag(object data)
    {
      var item = data as ResultItem;
      if (item != null)
      {
        // Publish returns the bus, so StartCommand is sent first and StartDrag follows with the
        // item's id, read-only flag, format and VDM flag.
        _PubSub
          .Publish(new StartCommand("StartDrag"))
          .Publish(new StartDrag
          {
            ObjectId = item.ObjectId,
            ReadOnly = item.IsReadOnly,
            Format = item.Format,
            IsVdm = item.IsVdm
          });
      }

      return String.Empty;
    }

    public void EndDrag()
    {
      _PubSub.Publish(new EndDrag());
    }
    


    public void Initialize(string id, Action<Selection> select)
    {
      fId = id;
      fSelect = select;
    }

    public void Initialize(IEnumerable<Field> fields)
    {
      if (fields == null)
        return;

      // Only the name and display text are kept from each field; binding and sort paths are
      // rebuilt. A null list leaves the previous Fields in place.
      Fields = fields
        .Select(field => _PropField(field.Name, field.Display))
        .ToArray();
    }


    // Events
    public void Handle(QueryExecuted e)
    {
      // The summary counts the raw objects before wrapping and sorting.
      _UpdateSummary(e);
      // The sort is deferred and runs when ReplaceRange enumerates it. Items with equal scores
      // keep their query order.
      var results = e.Objects.Select(obj => new ResultItem(obj, _Images)).OrderByDescending(r => r.Score);

      fItems.ReplaceRange(results);
      // Only Summary needs raising; the collection notifies its own changes.
      _Refresh();
    }

    public void Sync(IEnumerable<ICmsData> updated)
    {
      // Every updated datum is offered to every item, so the cost is items times data.
      updated.ForEach(_Sync);
    }

    public void Reset()
    {
      Summary = "";
      fItems.Clear();
      _Refresh();
    }
    


    private void _Handle(string action)
    {
      var item = fSelectedItems.FirstOrDefault();
      var obj = item == null ? null : item.Object;
      if (obj != null)
        _Execute(action, obj);
    }


    // Commands
    private void _SaveSearch()
    {
    }

    private void _EditSearch()
    {
    }

    private void _RefreshResults()
    {
      _PubSub.Publish(new RefreshResults());
    }


    // Helpers
    private void _Initialize()
    {
      _InitializeCommands();
      _InitializeNls();
    }

    private void _InitializeCommands()
    {
      SaveCommand = new DelegateCommand(_SaveSearch);
      ConfigCommand = new DelegateCommand(_EditSearch);
      RefreshCommand = new DelegateCommand(_RefreshResults);
    }

    private void _InitializeNls()
    {
      var t = _T(_Nls);
      Nls = new
      {
        lblSummary = t("lblSummary"),
        SearchHint = t("SearchHint"),
        MatchCaseTT = t("MatchCaseTT"),
        ExactMatchTT = t("ExactMatchTT"),
        UseRegexTT = t("UseRegexTT"),
        SaveTT = t("SaveTT"),
        ConfigTT = t("ConfigTT"),
        RefreshTT = t("RefreshTT")
      };
    }

    private Selection _Selection
    {
      get
      {
        // The selection carries the CMS objects, not the wrappers. Its second argument is left
        // null.
        return new Selection(fSelectedItems.Select(item => item.Object).ToArray(), null);
      }
    }

    private string _NlsKey(string key)
    {
      // For example, "lblSummary" is looked up as "Taskman_lblSummary".
      return "Taskman_" + key;
    }

    private Func<string, string> _T(INls nls)
    {
      return name => nls[_NlsKey(name)];
    }

    private Field _PropField(string name, string display = null)
    {
      // For example, _PropField("score") with no display text takes its header from the "Df_score"
      // Nls key and binds and sorts on "ViewData[score]".
      return new Field
      {
        Name = name,
        Display = display.HasValue() ? display : _Nls["Df_" + name],
        Type = FieldType.String,
        BindingPath = $"ViewData[{name}]",
        SortPath = $"ViewData[{name}]"
      };
    }

    private void _UpdateSummary(QueryExecuted e)
    {
      var c = e.Objects.Count();
      // Without query data, lblSummary2 gets only the count as {0}. Otherwise lblSummary gets the
      // count, query text and where clause as {0}, {1} and {2}.
      if (e.Data == null)
      {
        var text = _T(_Nls)("lblSummary2");
        Summary = String.Format(text, c);
        return;
      }

      var queryText = _T(_Nls)("lblSummary");
      Summary = String.Format(queryText, c, e.Data.Text, e.Data.Where);
    }

    private void _Refresh()
    {
      OnPropertyChanged(() => Summary);
    }

    private string _EditOrView(ResultItem item)
    {
      // Read-only wins over editable. Only when neither flag is set is the bus asked, and an
      // unanswered question returns null.
      var isEditable = true;
      if (item.IsReadOnly)
        isEditable = false;
      else if (item.IsEditable)
        isEditable = true;
      else
      {
        var editOrView = new EditOrView();
        _PubSub.Publish(editOrView);
        var v = editOrView.IsEditable;
        if (!v.HasValue)
          return null;
        
        isEditable = (v == true);
      }

      if (!isEditable)
        return "View";

      return "Edit";
    }

    private void _Execute(string action, ICmsObject obj)
    {
      // A one-object request: every array holds the same single object, and the trigger is the id
      // set by Initialize.
      _PubSub.Publish(new ExecuteAction2
      {
        Trigger = fId,
        Action = action,
        Sids = new[] { obj.Sid },
        Ids = new[] { obj.Id },
        Current = new [] { obj.IsCurrent },
        ParentId = null,
        Objects = new[] { obj }
      });
    }

    private void _Sync(ICmsData datum)
    {
      fItems.ForEach(item =>
      {
        item.Sync(datum);
      });
    }

    // Fields
    private string fId;
    private IServices fServices;
    private Action<Selection> fSelect;
    private ObjectListMenu fMenu;

    private ObservableCollection<ResultItem> fItems = new ObservableCollection<ResultItem>();
    private List<ResultItem> fSelectedItems = new List<ResultItem>();
  }
}
