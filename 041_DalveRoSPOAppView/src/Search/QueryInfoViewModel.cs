/*
 * Keeps the CMS sources chosen for a query and shows them as one ";"-joined text of
 * server-relative URLs. Initialize adds the first source and stores a selection callback.
 * SelectCommand passes the current sources to that callback, and Update replaces them. Both
 * Initialize and Update recompute SourcesValue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.App.View.Search
{
internal sealed class QueryInfoViewModel : BindableBase, IPurgeable
{
   private readonly ObservableCollection<ICmsObject> fSources = new ObservableCollection<ICmsObject>();

   private string fSourcesValue;
   private Action<IEnumerable<ICmsObject>> fSelect;

   public QueryInfoViewModel()
   {
   }

   public void Purge()
   {
      this.Nullify();
   }

   public object Nls { get; set; }

   public IEnumerable<ICmsObject> Sources => fSources;

   public string SourcesValue
   {
      get { return fSourcesValue; }
      set
      {
         var changed = SetProperty(ref fSourcesValue, value);
         if (changed) { OnPropertyChanged(nameof(fSourcesValue)); }
      }
   }

   public ICommand SelectCommand
   {
      get { return new DelegateCommand(_SelectSources); }
   }

   private void _SelectSources()
   {
      // The field is copied to a local before the null check and the call.
      var action = fSelect;
      action?.Invoke(fSources);
   }

   public void Initialize(ICmsObject source, Action<IEnumerable<ICmsObject>> select)
   {
      // Add appends rather than replaces, so a second Initialize keeps the earlier source.
      fSources.Add(source);

      fSelect = select;

      _UpdateState();
   }

   public void Update(IEnumerable<ICmsObject> sources)
   {
      fSources.ReplaceRange(sources);

      _UpdateState();
   }

   private void _UpdateState()
   {
      // URLs are sorted with the default string comparer before joining, so the sources "/sites/b"
      // and "/sites/a" become "/sites/a" followed by "/sites/b".
      var value = fSources.Select(src => src.ServerRelativeUrl)
                          .OrderBy(url => url)
                          .JoinLines(";");

      SourcesValue = value;
   }
}
}
