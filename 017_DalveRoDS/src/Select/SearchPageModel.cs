/*
 * View model for an advanced search page, talking to the rest of the program through a pub/sub
 * channel and a schema provider. The constructor builds localized labels, the shared data for
 * condition rows, the collections and the commands, then subscribes to SavedSearchesReady and
 * SchemaReady and publishes FetchSearches. Handle(RequestAdvSearch) copies the request into the
 * bound properties and asks the schema provider for object types. A SchemaReady carrying document
 * types fills ObjectTypes and reselects the remembered type, whose setter clears the conditions
 * and fetches that type's info. A later SchemaReady carrying type info stores it and adds a fixed
 * condition row, and the commands publish RunSearch, AdvSearch, navigation or close events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Query.Schema;
using DalveRo.DS.Select.Commands;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
    /// <summary>
    /// Purge from IPurgeable drops the pub/sub channel and the schema provider, and most members
    /// dereference those fields afterwards.
    /// </summary>
    internal sealed class SearchPageModel : BindableBase, IPurgeable
    {
        /// <summary>
        /// Static, so every instance shares it: a new page reselects whichever type was last chosen
        /// in any instance, and it starts as "dm_document" before any choice is made.
        /// </summary>
        private static string LatestType = "dm_document";

        private IPubSub fPubSub;
        private ISchemaProvider fSchema;

        /// <summary>
        /// Set only by _SetTypeInfo, so it stays null until the first SchemaReady with type info
        /// arrives, and both _AddCondition and _AdvSearch depend on that.
        /// </summary>
        private IDfTypeInfo fInfo;
        private bool fSavedSearchesReady;

        private IDfSearch fSelectedSearch;

        private string fSearchText;
        private bool fFromHere;
        private string fRepoName;
        private string fWhere;

        private string fProgress;

// types       -------------------------------------------------------

        private string fPropertiesLoaded;
        private IDfType fSelectedType;

        private ConditionItem fSelectedCondition;
        /// <summary>
        /// Built once in _InitializeItemData and handed to every ConditionItem, so all rows share
        /// the same localized operation and data type lists.
        /// </summary>
        private dynamic fItemData;

//  constructors       ---------------------------------------------------

        public SearchPageModel(INls nls, IPubSub pubsub, ISchemaProvider schema)
        {
            fPubSub = pubsub;
            fSchema = schema;

            // Initialization runs before _Subscribe because _Subscribe publishes FetchSearches,
            // and a handler that runs during that call needs SavedSearches and the other
            // collections to exist already.
            _Initialize(nls);
            _Subscribe();
        }



//  IPurgeable implementation  =========================================

        public void Purge()
        {
            // The null check makes a second Purge call a no-op instead of purging the channel
            // again.
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }

            fSchema = null;
        }

//  Public properties and commands  ====================================

        public bool IsLoaded
        {
            get;
            private set;
        }



        public dynamic Nls
        {
            get;
            private set;
        }



        public bool SavedSearchesReady
        {
            get { return fSavedSearchesReady; }
            set
            {
                if (SetProperty(ref fSavedSearchesReady, value, () => SavedSearchesReady))
                {
                    OnPropertyChanged(() => SavedSearchesReady);
                }
            }
        }

        public ObservableCollection<IDfSearch> SavedSearches { get; private set; }

        public IDfSearch SelectedSearch
        {
            get { return fSelectedSearch; }
            set
            {
                if (SetProperty(ref fSelectedSearch, value, () => SelectedSearch))
                {
                    OnPropertyChanged(() => SelectedSearch);
                }
            }
        }



        public string SearchText
        {
            get { return fSearchText; }
            set
            {
                if (SetProperty(ref fSearchText, value, () => SearchText))
                {
                    OnPropertyChanged(() => SearchText);
                }
            }
        }

        public bool FromHere
        {
            get { return fFromHere; }
            set
            {
                if (SetProperty(ref fFromHere, value, () => FromHere))
                {
                    OnPropertyChanged(() => FromHere);
                }
            }
        }

        public string RepoName
        {
            get { return fRepoName; }
            set
            {
                if (SetProperty(ref fRepoName, value, () => RepoName))
                {
                    OnPropertyChanged(() => RepoName);
                }
            }
        }

        public string Where
        {
            get { return fWhere; }
            set
            {
                if (SetProperty(ref fWhere, value, () => Where))
                {
                    OnPropertyChanged(() => Where);
                }
            }
        }



        public string Progress
        {
            get { return fProgress; }
            set
            {
                if (SetProperty(ref fProgress, value, () => Progress))
                {
                    OnPropertyChanged(() => Progress);
                }
            }
        }



        public ObservableCollection<IDfType> ObjectTypes { get; private set; }

        public IDfType SelectedType
        {
            get { return fSelectedType; }
            set
            {
                // The field is stored even when the value is null, but the early return then skips
                // the notification and leaves LatestType holding the last non-null name.
                if (SetProperty(ref fSelectedType, value, () => SelectedType))
                {
                    if (fSelectedType == null)
                    {
                        return;
                    }

                    // LatestType must be updated before _LoadTypeInfo, which reads it to choose
                    // the type to fetch.
                    LatestType = fSelectedType.Name;
                    OnPropertyChanged(() => SelectedType);
                    _LoadTypeInfo();
                }
            }
        }

        public string PropertiesLoaded
        {
            get { return fPropertiesLoaded; }
            set
            {
                if (SetProperty(ref fPropertiesLoaded, value, () => PropertiesLoaded))
                {
                    OnPropertyChanged(() => PropertiesLoaded);
                }
            }
        }

        


        public ObservableCollection<ConditionItem> Conditions { get; private set; }

        public ConditionItem SelectedCondition
        {
            get { return fSelectedCondition; }
            set
            {
                if (SetProperty(ref fSelectedCondition, value, () => SelectedCondition))
                {
                    OnPropertyChanged(() => SelectedCondition);
                }
            }
        }

//------

        public ICommand RunSearchCommand
        {
            get;
            private set;
        }

        public ICommand AddConditionCommand
        {
            get;
            private set;
        }

        public ICommand RemoveConditionCommand
        {
            get;
            private set;
        }

        public ICommand GotoNavCommand
        {
            get;
            private set;
        }

        public ICommand GotoResultsCommand
        {
            get;
            private set;
        }

        public ICommand AdvSearchCommand
        {
            get;
            private set;
        }

        public ICommand CloseCommand
        {
            get;
            private set;
        }

//  SearchPageModel's implementation  ==================================

        private void _RunSearch()
        {
            // The selected saved search is sent as is, so it is null when the saved search list
            // came back empty.
            fPubSub.Publish
            (
                new RunSearch
                {
                    SavedSearch = fSelectedSearch
                }
            );
        }



        private void _AddCondition()
        {
            // fInfo is the type info from the latest SchemaReady, so new conditions offer that
            // type's properties; before any has come there is nothing to offer.
            if (fInfo == null)
            {
                return;
            }

            // The new row uses the same type info and item data as the fixed row that _SetTypeInfo
            // adds, and it is placed after the selected row.
            ConditionItem item = new ConditionItem(fInfo, fItemData);

            Conditions.InsertAfter(fSelectedCondition, item);
        }

        private void _RemoveCondition()
        {
            if (fSelectedCondition != null)
            {
                Conditions.Remove(fSelectedCondition);
            }
        }

        private void _GotoNav()
        {
            fPubSub.Publish(new GotoNav());
        }

        private void _GotoResults()
        {
            fPubSub.Publish(new GotoResults());
        }

        private void _AdvSearch()
        {
            // Rows whose package is not valid are dropped without notice, so only complete
            // conditions are sent.
            ConditionPackage[] conditions = Conditions
                .Select(c => c.ConditionPackage)
                .Where(c => c.IsValid)
                .ToArray();

            // Are we trying to search for nothing???
            if (!fSearchText.HasValue() && conditions.IsEmpty())
            {
                // Example: empty text and three rows that are all invalid give an empty array, and
                // nothing is published.
                return;
            }

            fPubSub.Publish
            (
                new AdvSearch
                {
                    Text = fSearchText,
                    Where = fWhere,
                    ObjectType = fInfo?.Name,
                    Conditions = conditions
                }
            );
        }

        private void _Close()
        {
            fPubSub.Publish(new RequestClose());
        }
//  Event handler  -----------------------------------------------------

        public void Handle(RequestAdvSearch e)
        {
            // IsLoaded is an auto-property, so this assignment raises no change notification.
            IsLoaded = true;

            SearchText = e.Text;
            FromHere = e.FromHere;
            // The repository name comes from the schema provider, not from the request event.
            RepoName = fSchema.RepositoryName;
            Where = e.Where;

            // The result of this request comes back later as a SchemaReady event carrying document
            // types.
            _LoadTypes();
        }

        private void _Handle(SavedSearchesReady e)
        {
            SavedSearchesReady = true;
            // Searches are sorted by name before replacing the list, and the first one is then
            // selected, or null if the list is empty.
            SavedSearches.ReplaceRange(e.Searches.OrderBy(s => s.Name));
            SelectedSearch = SavedSearches.FirstOrDefault();
        }

        private void _Handle(SchemaReady e)
        {
            // Every SchemaReady clears the progress text set by _LoadTypes or _LoadTypeInfo.
            Progress = String.Empty;

            // Document types take precedence: if an event carries both, its type info is ignored.
            if (e.DocumentTypes != null)
            {
                _SetObjectTypes(e.DocumentTypes);
            }
            else if (e.TypeInfo != null)
            {
                _SetTypeInfo(e.TypeInfo);
            }
        }

//  Helpers  -----------------------------------------------------------

        private void _Initialize(INls nls)
        {
            _InitializeNls(nls);
            _InitializeItemData(nls);
            _InitializeFields();
            _InitializeCommands();
        }

        private void _InitializeNls(INls nls)
        {
            // Keys get the "Select_" prefix, so t("lblAdvSearch") reads
            // nls["Select_lblAdvSearch"]; some properties use keys that differ from their names,
            // such as lblSavedSearchesPrompt reading "LoadSavedSearches".
            var t = _T(nls);

            Nls = new
                  {
                      lblAdvSearch = t("lblAdvSearch"),
                      lblSavedSearches = t("lblSavedSearches"),
                      lblSavedSearchesPrompt = t("LoadSavedSearches"),
                      btnRunSearch = t("btnRunSearch"),
                      lblContains = t("lblContains"),
                      lblLocation = t("lblLocation"),
                      lblObjectType = t("lblObjectType"),
                      lblTypePrompt = t("LoadObjectTypes"),
                      lblTypeInfoPrompt = t("LoadTypeInfo"),
                      btnGotoNavTT = t("btnGotoNavTT"),
                      btnGotoResultsTT = t("btnGotoResultsTT"),
                      btnAddCondiTT = t("btnAddCondiTT"),
                      btnDelCondiTT = t("btnDelCondiTT"),
                      btnAdvSearch = t("btnAdvSearch"),
                      btnClose = t("btnClose")
                  }.ToDynamic();
        }

        private void _InitializeItemData(INls nls)
        {
            // Here the prefix is "Df_", so t("AND") reads nls["Df_AND"].
            var t = _T(nls, "Df_");

            var bools = new
                        {
                            and = t("AND"),
                            or = t("OR")
                        };

            // All three subsets below are filtered from this one list, so they carry the same
            // localized labels.
            var operations = _Operations(t);

            fItemData = new
                        {
                            Nls = bools,
                            DataTypes = _DataTypes(t),
                            Operations = operations,
                            DateOperations = _DateOperations(operations),
                            BooleanOperations = _BooleanOperations(operations),
                            NumberOperations = _NumberOperations(operations)
                        }.ToDynamic();
        }

        private IEnumerable<NamedValue> _DataTypes(Func<string, string> t)
        {
            // Each entry pairs a localized display label with the raw key as its value, so code
            // that reads the value does not depend on the language.
            return new[]
                   {
                       new NamedValue(t("ANYTYPE"), "ANYTYPE"),
                       new NamedValue(t("STRING"), "STRING"),
                       new NamedValue(t("DATE"), "DATE"),
                       new NamedValue(t("BOOLEAN"), "BOOLEAN"),
                       new NamedValue(t("NUMBER"), "NUMBER")
                   };
        }

        private IEnumerable<NamedValue> _Operations(Func<string, string> t)
        {
            // IsLiteral && !IsInitOnly keeps only const fields and excludes static readonly ones.
            // For a const named X holding "Y" the entry is NamedValue(nls["Df_X"], "Y"), and the
            // value is null when the constant is not a string.
            return typeof(DfCondition)
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(fi => fi.IsLiteral && !fi.IsInitOnly)
                .Select(fi => new NamedValue(t(fi.Name), fi.GetRawConstantValue() as string))
                .ToArray();
        }

        private IEnumerable<NamedValue> _DateOperations(IEnumerable<NamedValue> operations)
        {
            List<string> values = new List<string>
                                  {
                                      "YESTERDAY",
                                      "WITHIN_WEEK",
                                      "WITHIN_MONTH"
                                  };

            // Filtering keeps the order of operations, not the order of this list, and a listed
            // value that no DfCondition constant holds simply does not appear.
            return operations.Where(op => values.Contains(op.Value)).ToArray();
        }

        private IEnumerable<NamedValue> _BooleanOperations(IEnumerable<NamedValue> operations)
        {
            List<string> values = new List<string>
                                  {
                                      "IS_TRUE",
                                      "IS_FALSE",
                                      "IS_NULL",
                                      "IS_NOT_NULL"
                                  };

            return operations.Where(op => values.Contains(op.Value)).ToArray();
        }

        private IEnumerable<NamedValue> _NumberOperations(IEnumerable<NamedValue> operations)
        {
            List<string> values = new List<string>
                                  {
                                      "LE_100KB",
                                      "LE_1MB",
                                      "LE_10MB",
                                      "GE_10MB",
                                      "GE_100MB"
                                  };

            return operations.Where(op => values.Contains(op.Value)).ToArray();
        }

        private Func<string, string> _T(INls nls, string prefix = "Select_")
        {
            // The lookup happens each time the function is called, so each label is read when a
            // t(...) call runs during initialization.
            return name => nls[prefix + name];
        }



        private void _InitializeFields()
        {
            SavedSearches = new ObservableCollection<IDfSearch>();
            ObjectTypes = new ObservableCollection<IDfType>();
            Conditions = new ObservableCollection<ConditionItem>();
        }

        private void _InitializeCommands()
        {
            RunSearchCommand = new DelegateCommand(_RunSearch);
            AddConditionCommand = new DelegateCommand(_AddCondition);
            RemoveConditionCommand = new DelegateCommand(_RemoveCondition);
            GotoNavCommand = new DelegateCommand(_GotoNav);
            GotoResultsCommand = new DelegateCommand(_GotoResults);
            AdvSearchCommand = new DelegateCommand(_AdvSearch);
            CloseCommand = new DelegateCommand(_Close);
        }



        private void _Subscribe()
        {
// Watch for events.

            fPubSub
                .Subscribe<SavedSearchesReady>(_Handle)
                .Subscribe<SchemaReady>(_Handle);

// Ask for data.

            fPubSub.Publish(new FetchSearches());
        }



        private void _LoadTypes()
        {
            // The prompt stays visible until the next SchemaReady clears Progress.
            Progress = Nls.lblTypePrompt;

            fSchema.FetchObjectTypes();
        }

        private void _SetObjectTypes(IEnumerable<IDfType> DocumentTypes)
        {
            // Types are shown sorted by their display label, not by their name.
            IEnumerable<IDfType> types = DocumentTypes.OrderBy(t => t.Label);

            ObjectTypes.ReplaceRange(types);
            // Reselecting the remembered name goes through the SelectedType setter, which triggers
            // the type info load. If no type matches, the selection becomes null and no type info
            // is requested.
            SelectedType = ObjectTypes.FirstOrDefault(t => t.Name == LatestType);
        }

        private void _LoadTypeInfo()
        {
            // The previous type's rows, including its fixed row, are cleared before the fetch, so
            // the list stays empty until the new type info arrives.
            Conditions.Clear();

            // The localized prompt is used as the format string, with the type name as its first
            // argument.
            Progress = String.Format(Nls.lblTypeInfoPrompt, LatestType);

            fSchema.FetchTypeInfo(LatestType);
        }

        private void _SetTypeInfo(IDfTypeInfo info)
        {
            // Storing the info here lets _AddCondition and _AdvSearch use the type that arrived
            // most recently.
            fInfo = info;

            // IsFixed marks the row created for each type load, as distinct from rows added
            // through AddConditionCommand.
            ConditionItem item = new ConditionItem(info, fItemData) {IsFixed = true};

            Conditions.Add(item);
        }
    }
}
