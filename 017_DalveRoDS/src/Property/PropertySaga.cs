using System;
using System.Collections.Generic;
using System.Linq;

using DalveRo.DS.Command;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Pages;
using DalveRo.DS.Query.Repository;
using DalveRo.DS.Query.Schema;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS.Property
{
    /// <summary> Core logic of property dialog </summary>
    internal sealed class PropertySaga
        : IDisposable
    {
        #region Constructors

        /// <summary> Initializes a new instance of <see cref="PropertySaga"/> class </summary>
        /// <param name="services"> Common services </param>
        /// <param name="factory"> View factory </param>
        /// <param name="schema"> Schema service </param>
        /// <param name="repo"> Repository service </param>
        /// <param name="property"> Property service </param>
        public PropertySaga(ISagaServices services, ViewFactory factory,
            ISchemaProvider schema, IRepositoryProvider repo, IProperty property)
        {
            fServices = services;
            fFactory = factory;
            fSchema = schema;
            fRepo = repo;
            fPropertyUpdater = property;

            // Handlers are registered before any query starts so no ready or failure event is
            // missed.
            _Subscribe();
        }

        #endregion

        #region IDisposable Methods

        /// <override />
        public void Dispose()
        {
            if (fServices != null)
            {
                // Purging the event hub stops further handlers running against the nulled fields
                // below.
                _PubSub.Purge();
                fServices = null;
            }
            if (fViewModel != null)
            {
                fViewModel.Purge();
                fViewModel = null;
            }
            fFactory = null;
            fSchema = null;
            fRepo = null;
            fPropertyUpdater = null;
            fPackage = null;
            fTypeInfo = null;
            fProperties = null;
            fPropertyItems = null;
        }

        #endregion

        #region General

        /// <summary> Event hub </summary>
        private IPubSub _PubSub => fServices.PubSub;

        /// <summary> Window management </summary>
        private IViewService _Viewer => fServices.Viewer;

        /// <summary> XML UI meta language </summary>
        private INls _Nls => fServices.Nls;

        #endregion

        #region Workflow

        /// <summary> Start the saga </summary>
        /// <param name="cmd"> Command to start </param>
        public void StartWith(Properties cmd)
        {
            fPackage = cmd.Package;
            // The update callback is bound now but only fires once the user submits the property
            // page.
            var view = fFactory.Create(fPackage, _Update);
            fViewModel = view.ViewModel;
            // The error page must be ready before queries start, since a failure can arrive at any
            // time.
            _Initialize();
            _Prepare();
            _SetupStartPage();
            // Shows the dialog modally; the queries started in _Prepare report back through the
            // event hub.
            _Viewer.ShowDialog(view);
        }

        /// <summary> Handle fetch schema done event </summary>
        private void _Handle(SchemaReady e)
        {
            fTypeInfo = e.TypeInfo;
            // Schema and values arrive as separate events in either order; the page is built only
            // when both are present.
            _StartWithPropertyPage();
        }

        /// <summary> Handle properties ready event </summary>
        private void _Handle(PropertiesReady e)
        {
            fProperties = e.Items;
            _StartWithPropertyPage();
        }

        /// <summary> Handle message posted by this saga's update; others are ignored </summary>
        private void _Handle(MessagePosted e)
        {
            if (e.Trigger == fId)
                fViewModel.ProgressPageModel.Reset(e.Message);
        }

        /// <summary> Handle update properties done </summary>
        private void _Handle(PropertiesUpdateDone e)
            => _RequestClose();

        /// <summary> Handle pending event </summary>
        private void _Handle(IPendingEvent e)
        {
            var done = e as PropertiesUpdateDone;
            // Only pending completions triggered by this saga's own id close the dialog; others
            // belong to other sagas.
            if (done != null && e.Trigger == fId)
            {
                _Handle(done);
            }
        }

        /// <summary> Handle operation failed event </summary>
        private void _Handle(OperationFailed e)
        {
            fViewModel.ErrorPageModel.Reset(e.Errors);
            fViewModel.ShowErrorPage();
        }

        #endregion

        #region Updating

        /// <summary> Updates properties </summary>
        /// <param name="updates"> Updated key-values </param>
        private void _Update(IEnumerable<KeyValue> updates)
        {
            // The progress page replaces the editor before values are collected and sent.
            _StartUpdateProgress();
            _Collect(updates);
            // With nothing changed no update request is sent and the dialog simply closes.
            if (fPackage.IsUpdated)
            {
                fPropertyUpdater.Process(fId, fPackage);
            }
            else
            {
                _RequestClose();
            }
        }

        /// <summary> Collects updated values to backing package </summary>
        /// <param name="updates"> Updated keys-values </param>
        private void _Collect(IEnumerable<KeyValue> updates)
        {
            // Incoming values and fPropertyItems are both sorted by name so that index n refers to
            // the same property in each; hidden or unknown properties were dropped from both
            // sides.
            var vals = updates.OrderBy(u => u.Key).ToList();
            // The shorter list bounds the loop, so surplus entries on either side are ignored.
            var count = Math.Min(vals.Count, fPropertyItems.Count);
            for (var n = 0; n < count; n++)
            {
                var item = fPropertyItems[n];
                // Read-only items are skipped, except the version label, which stays editable
                // through its own template.
                if (item.IsReadOnly && item.Name != "r_version_label")
                {
                    continue;
                }
                var value = vals[n];
                var isArray = item.IsArray;
                // Array values compare by tokens, so a different spacing of the same tokens counts
                // as unchanged.
                var nameChanged = isArray ? !item.Value.CompareTokens(value.Value) : item.Value != value.Value;
                if (nameChanged)
                {
                    if (isArray)
                    {
                        // Arrays are stored as token lists, scalars as plain strings.
                        fPackage.Collect(new KeyObject(value.Key, value.Value.Tokenize()));
                    }
                    else
                    {
                        fPackage.Collect(new KeyObject(value.Key, value.Value));
                    }
                }
            }
        }

        #endregion

        #region Pages

        /// <summary> Gets page model of property page </summary>
        private PropertyPageModel _PropertyPageModel => fViewModel.PropertyPageModel;

        /// <summary> Gets page model of progress page </summary>
        private ProgressPageModel _ProgressPageModel => fViewModel.ProgressPageModel;

        /// <summary> Gets page model of error page </summary>
        private ErrorPageModel _ErrorPageModel => fViewModel.ErrorPageModel;

        #endregion

        #region Subscription

        private void _Subscribe()
        {
            _PubSub
                .Subscribe<SchemaReady>(_Handle)
                .Subscribe<PropertiesReady>(_Handle)
                .Subscribe<MessagePosted>(_Handle)
                .Subscribe<PropertiesUpdateDone>(_Handle)
                .Subscribe<IPendingEvent>(_Handle)
                .Subscribe<OperationFailed>(_Handle);
        }
        #endregion

        #region Page Setup

        /// <summary> Initializes all pages </summary>
        private void _Initialize()
        {
            Func<string, string> T = _T();
            var errsParam = new
            {
                Title = T("Errors"),
                Hint = T("Hint"),
                Close = T("Close"),
            };
            _ErrorPageModel.Initialize(errsParam, _RequestClose);
        }

        /// <summary> Gets function to find localized name </summary>
        private Func<string, string> _T()
        {
            return (string name) => _Nls[$"Property_{name}"];
        }

        /// <summary> Prepares data prior to query data model </summary>
        private void _Prepare()
        {
            // Both fetches run independently; their results come back as SchemaReady and
            // PropertiesReady.
            fSchema.FetchTypeInfo(fPackage.Type);
            fRepo.FetchProperties(fPackage.ObjectId, fPackage.IsCurrent);
        }

        /// <summary> Configurate start page </summary>
        private void _SetupStartPage()
        {
            Func<string, string> T = _T();
            var str = T("QueryObjectProperties");
            _StartWithProgressPage(string.Format(str, fPackage.Name));
        }

        /// <summary> Starts the saga with progress page </summary>
        /// <param name="msg"> Progress message indicating work is ongoing </param>
        private void _StartWithProgressPage(string msg)
        {
            fViewModel.ShowProgressPage(msg);
        }

        /// <summary> Starts the saga with property page </summary>
        private void _StartWithPropertyPage()
        {
            // Returns until both the type info and the values have arrived.
            if (fTypeInfo == null || fProperties == null)
            {
                return;
            }
            var items = _CreatePropertyItems();
            fViewModel.ShowPropertyPage(items);
        }

        /// <summary> Create items from properties </summary>
        /// <returns> Property items </returns>
        private IEnumerable<PropertyItem> _CreatePropertyItems()
        {
            var items = fProperties
                .Select(_CreatePropertyItem)
                .Where(item => item != null)
                .ToArray();

            // Clones keep the values as loaded, sorted by name to line up with the sorted updates
            // in _Collect.
            fPropertyItems = items.Select(i => i.Clone).OrderBy(i => i.Name).ToArray();
            // Non-current versions are frozen both in the view and in the comparison copies.
            if (!fPackage.IsCurrent)
            {
                items.ForEach(item => item.Freeze());
                fPropertyItems.ForEach(item => item.Freeze());
            }
            return _GroupItems(items);
        }

        /// <summary> Groups the items </summary>
        /// <param name="items"> Original property items </param>
        /// <returns> Grouped property items </returns>
        private IEnumerable<PropertyItem> _GroupItems(IEnumerable<PropertyItem> items)
        {
            // Without an info section, items are shown ungrouped and are sorted by label instead.
            IDfDisplay info = fTypeInfo.InfoSection;
            if (info == null)
            {
                return items;
            }
            Func<string, string> T = _T();
            var grpPrimary = new NamedValue(T("Primary"), "0");
            var itemsP = _MarkOneGroup(items, info.PrimaryNames, grpPrimary);

            var grpSecondary = new NamedValue(T("Secondary"), "1");
            var itemsS = _MarkOneGroup(items, info.SecondaryNames, grpSecondary);

            var oItems = new List<PropertyItem>();
            // The Other group is added only if Primary or Secondary matched something, so
            // ungrouped type info leaves Group null everywhere.
            if (!itemsP.IsEmpty() || !itemsS.IsEmpty())
            {
                var grpOther = new NamedValue(T("Other"), "2");
                items.Where(item => item.Group == null).ForEach(item =>
                {
                    item.Group = grpOther;
                    oItems.Add(item);
                });
                // Result order is primary, then secondary, then the rest; within each group it
                // follows the info name lists.
                return itemsP.AddRange(itemsS).AddRange(oItems);
            }
            return items;
        }

        /// <summary> Creates an instances of <see cref="PropertyItem"/> </summary>
        /// <param name="prop"> Named value pair </param>
        /// <returns> Specified <see cref="PropertyItem"/> instance </returns>
        private PropertyItem _CreatePropertyItem(NamedValue prop)
        {
            IDfProperty typeProp = fTypeInfo.FindProperty(prop.Name);
            // Properties unknown to the type or marked hidden produce no item.
            return (typeProp == null || typeProp.IsHidden)
                ? null
                : new PropertyItem(typeProp, prop.Value);
        }

        /// <summary> Marks one group </summary>
        /// <param name="items"> Original property items </param>
        /// <param name="grpNames"> Grouping names </param>
        /// <param name="grp"> Specified group </param>
        private static IList<PropertyItem> _MarkOneGroup(
            IEnumerable<PropertyItem> items, IEnumerable<string> grpNames, NamedValue grp)
        {
            var ret = new List<PropertyItem>();
            if (grpNames.IsEmpty())
            {
                return ret;
            }
            grpNames.ForEach(pn =>
            {
                // Only the first item with a given name is taken; a name listed in both groups
                // ends up in the later group but is still returned in both lists.
                var item = items.FirstOrDefault(i => i.Name == pn);
                if (item != null)
                {
                    item.Group = grp;
                    ret.Add(item);
                }
            });
            return ret;
        }

        #endregion

        #region Page

        /// <summary> Start update progress </summary>
        private void _StartUpdateProgress()
        {
            Func<string, string> T = _T();
            var str = T("StartUpdateProperties");
            var msg = string.Format(str, fPackage.Name);
            _StartWithProgressPage(msg);
        }

        /// <summary> Request to close </summary>
        private void _RequestClose()
        {
            // The view model may already be purged by Dispose, in which case nothing is raised.
            fViewModel?.RaiseRequestClose();
        }

        #endregion

        #region Private Data Members

        private ISagaServices fServices;
        private ViewFactory fFactory;
        private ISchemaProvider fSchema;
        private IRepositoryProvider fRepo;
        private IProperty fPropertyUpdater;

        /// <summary>
        /// Unique per saga, so completion events can be matched to this instance.
        /// </summary>
        private string fId = $"{nameof(PropertySaga)}_{Guid.NewGuid()}";
        private PropertyViewModel fViewModel;
        private PropertiesPackage fPackage;
        private IDfTypeInfo fTypeInfo;
        private IEnumerable<NamedValue> fProperties;
        private IList<PropertyItem> fPropertyItems; // Items utilized to update

        #endregion
    }
}
