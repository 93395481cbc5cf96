/*
 * A WPF view model for a query page that coordinates an info pane holding source objects, a plan
 * pane editing the current query plan, a sorted list of query plans and a result-set selector.
 * Setting Nls hands the localized text to both panes and builds the plan view and the result-set
 * menu, so it must happen before Plans or the menu are read. The host fills it through the
 * Initialize overloads, loading plans before looking one up by name, and feeds dialog results back
 * through the Update overloads. Commands forward to host callbacks: search fills the shared
 * SearchPackage with containers, the plan and the target result set, while save and save-as pass
 * the plan pane's updated plan and an optional name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.View.Fields;

namespace DalveRo.SPO.App.View.Search {
	internal sealed class QueryPageModel : BindableBase, IPurgeable {
		/// <summary>
		/// Dynamic so text members such as Find_1, msgPlanSaved and savePrompt are resolved at run
		/// time.
		/// </summary>
		private dynamic                                                        fNls;
		private IShellService                                                  fShell;
		private readonly ObservableCollection<QueryPlanItem>                   fPlans       = new ObservableCollection<QueryPlanItem>();
		private QueryInfoViewModel                                             fInfoPane;
		private QueryPlanViewModel                                             fPlanPane;
		private IEnumerable<QueryField>                                        fCommonfields;
		private IEnumerable<QueryField>                                        fListfields;
		/// <summary>
		/// Zero-based index of the chosen result set, copied into the package only when a search
		/// passes its checks.
		/// </summary>
		private int                                                            fWhereTo;
		/// <summary>
		/// Package supplied by the host and written by each search before the search callback runs.
		/// </summary>
		private SearchPackage                                                  fPackage;
		private Action<IEnumerable<ICmsObject>>                                fSelect;
		private Action<IEnumerable<QueryField>, IEnumerable<QueryField>>       fSetupQueryFields;
		private Action<IEnumerable<QueryField>, IEnumerable<SortableField>>    fSetupDisplayFields;
		private Action<QueryPlan, string>                                      fSave;
		private Action                                                         fSearch;
		private Action                                                         fCancel;

		/// <summary>
		/// Both panes are used without null checks by Nls, SelectedPlan and the commands, so they
		/// must be given here; only Purge tolerates null.
		/// </summary>
		public QueryPageModel(IShellService shell, QueryInfoViewModel infoPane, QueryPlanViewModel planPane) {
			fShell    = shell;
			fInfoPane = infoPane;
			fPlanPane = planPane;
		}

		public void Purge() {
			fInfoPane?.Purge();
			fPlanPane?.Purge();
			this.Nullify();
		}

		public object Nls {
			get { return fNls; }
			set {
				fNls = value;
				fInfoPane.Nls = value;
				fPlanPane.Nls = value;
				// Runs after the panes get the text because it reads menu names from fNls; each
				// set rebuilds the view and menu and resets to result set 1.
				_Initialize();
			}
		}

		public object InfoPane {
			get { return fInfoPane; }
		}

		public object PlanPane {
			get { return fPlanPane; }
		}

		/// <summary>
		/// Null until Nls is first set.
		/// </summary>
		public ICollectionView Plans { get; private set; }

		public QueryPlanItem SelectedPlan {
			get { return fPlanPane.Plan; }
			set {
				// Skips notification when the same plan is assigned again.
				if( fPlanPane.Plan != value ) {
					fPlanPane.Plan = value;
					OnPropertyChanged(nameof(SelectedPlan));
				}
			}
		}

		public bool IsExploring { get; private set; }

		public ICommand SetupQueryFieldsCommand {
			get {
				return new DelegateCommand(
					() => _SetupQueryFields()
				);
			}
		}

		public string SelectResultSet { get; set; }

		public string SelectResultSetTT { get; set; }

		public MenuItemCollection SelectResultSetActions { get; private set; }

		public ICommand OpenResultSetsCommand {
			get {
				return new DelegateCommand(
					() => { }
				); ;
			}
		}

		public ICommand SaveCommand {
			get {
				return new DelegateCommand(
					() => _Save()
				);
			}
		}

		public ICommand SaveAsCommand {
			get {
				return new DelegateCommand(
					() => _SaveAs()
				);
			}
		}

		public ICommand SetupDisplayFieldsCommand {
			get {
				return new DelegateCommand(
					() => _SetupDisplayFields()
				);
			}
		}

		public ICommand SearchCommand {
			get {
				return new DelegateCommand(
					() => _Search()
				);
			}
		}

		private void _Initialize() {
			// The view wraps fPlans, so plans added later appear, sorted by QueryPlanItemSorter,
			// after Refresh.
			Plans = new ListCollectionViewEx(fPlans) { CustomSort = new QueryPlanItemSorter() };
			SelectResultSetActions = new MenuItemCollection {
				new MenuItemViewModel(
					string.Empty,
					new DelegateCommand(
						() => _SelectResultsSet(1)
					)
				) { Name = fNls.Find_1 },
				new MenuItemViewModel(
					string.Empty,
					new DelegateCommand(
						() => _SelectResultsSet(2)
					)
				) { Name = fNls.Find_2 },
				new MenuItemViewModel(
					string.Empty,
					new DelegateCommand(
						() => _SelectResultsSet(3)
					)
				) { Name = fNls.Find_3 },
				new MenuItemViewModel(
					string.Empty,
					new DelegateCommand(
						() => _SelectResultsSet(4)
					)
				) { Name = fNls.Find_4 }
			};
			SelectResultSetActions.Enable();

			// Post initialize
			_SelectResultsSet(1);
		}

		public void Initialize(ICmsObject source, string planName, SearchPackage pkg, bool exploring) {
			// A null name looks for a plan with an empty name; with no match the current selection
			// stays.
			var name = planName ?? string.Empty;
			var plan = fPlans
				.FirstOrDefault(p => p?.Name == name);
			if( plan != null )
				SelectedPlan = plan;

			// The info pane reports selections through _Select, which forwards them to the host's
			// select callback.
			fInfoPane.Initialize(source, _Select);
			fPackage     = pkg;
			IsExploring   = exploring;
		}

		public void Initialize(IEnumerable<QueryPlanItem> plans,IEnumerable<QueryField> commonFields , IEnumerable<QueryField> listFields) {
			fCommonfields = commonFields;
			fListfields   = listFields;
			fPlans.ReplaceRange(plans);
			// The plan pane always sees the common fields first, then the list fields.
			fPlanPane.Initialize(commonFields.Concat(listFields));
			SelectedPlan = plans.First(); // DO NOT MOVE UP!! DUE DEFAULT COLUMN LAYOUT
		}

		public void Initialize(
			Action<IEnumerable<ICmsObject>>                             select,
			Action<IEnumerable<QueryField>, IEnumerable<QueryField>>    setupQueryFields,
			Action<IEnumerable<QueryField>, IEnumerable<SortableField>> setupDisplayFields,
			Action<QueryPlan, string>                                   save,
			Action                                                      search,
			Action                                                      cancel
		) {
			// Any callback may be null; each call site uses a null-conditional invoke.
			fSelect             = select;
			fSetupQueryFields   = setupQueryFields;
			fSetupDisplayFields = setupDisplayFields;
			fSave               = save;
			fSearch             = search;
			fCancel             = cancel;
		}

		public void Update(IEnumerable<ICmsObject> sources) {
			fInfoPane.Update(sources);
		}

		public void Update(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields) {
			fCommonfields = commonFields;
			fListfields   = listFields;
			fPlanPane.Initialize(fCommonfields.Concat(fListfields));
		}

		public void Update(IEnumerable<FieldItem> displayFields, IEnumerable<OrderFieldItem> orderFields) {
			// Display fields are copied into an array, while order fields keep the projection, so
			// new SortableField objects are built each time it is enumerated.
			SelectedPlan.DisplayFields = displayFields
				.Select(df => df.QueryField)
				.ToArray();
			SelectedPlan.OrderFields = orderFields
				.Select(of => new SortableField(of.QueryField) { IsAscending = of.IsAscending });
		}

		public void Update(QueryPlanItem plan, QueryPlanItem newPlan) {
			var p = _Update(plan, newPlan);
			if( p != null ) {
				SelectedPlan = p;
				// Raised again because the setter stays silent when p is already the selected
				// plan, which still needs the bindings refreshed.
				OnPropertyChanged(nameof(SelectedPlan));
			}
		}

		private void _SetupQueryFields() {
			fSetupQueryFields?.Invoke(fCommonfields, fListfields);
		}

		private void _SetupDisplayFields() {
			var displayFields = SelectedPlan.DisplayFields;
			var orderFields   = SelectedPlan.OrderFields;
			fSetupDisplayFields?.Invoke(displayFields, orderFields);
		}

		private void _Save() {
			// A plan that was never saved has no name, so it goes through the name prompt instead.
			if( fPlanPane.Plan.IsNew ) {
				_SaveAs();
				return;
			}
			var plan = fPlanPane.UpdatePlan();
			// A null name saves the plan under its existing identity.
			fSave?.Invoke(plan, null);
			fShell.Notify(fNls.msgPlanSaved);
		}

		private void _SaveAs() {
			var name = _GetPlanName();
			// Saving goes ahead only when HasValue accepts the returned name, so a cancelled
			// dialog saves nothing.
			if( name.HasValue() ) {
				var plan = fPlanPane.UpdatePlan();
				fSave?.Invoke(plan, name);
				fShell.Notify(fNls.msgPlanSaved);
			}
		}

		private bool _CanSearch() {
			if( SelectedPlan == null )
				return false;
			return true;
		}

		private void _Search() {
			// Containers are written even when the search is stopped afterwards.
			fPackage.Containers = fInfoPane.Sources;
			// Without a selected plan the package carries no query plan, and _CheckError stops
			// the search.
			fPackage.QueryPlan = _CanSearch() ? fPlanPane.UpdatePlan() : null;

			if( _CheckError() ) {
				fPackage.WhereTo = fWhereTo;
				fSearch?.Invoke();
			}
		}

		private bool _CheckError() {
			// A plan with errors also stops the search, and the plan set in _Search is cleared so
			// the package never carries it.
			if( !_CanSearch() || SelectedPlan.HasError ) {
				fPackage.QueryPlan = null;
				return false;
			}
			return true;
		}

		private void _Select(IEnumerable<ICmsObject> sources) {
			fSelect?.Invoke(sources);
		}

		private string _GetPlanName() {
			// Returns the name as a result of the plan name input dialog:
			//      - A null value if the dialog is canceled and we abandon the save
			//      - An empty string if the dialog was confirmed without entering the name
			//      - The input odtherwise
			return fShell.InputBox(fNls.savePrompt, fNls.saveTitle);
		}

		/// <summary>
		/// For a new plan the first entry takes the contents of plan, srcPlan goes in at index 0
		/// and that first entry is returned for selection; otherwise srcPlan is appended, every
		/// name is recomputed and null means nothing to reselect. fPlans.First() throws when the
		/// list is empty.
		/// </summary>
		private QueryPlanItem _Update(QueryPlanItem plan, QueryPlanItem srcPlan) {
			if( srcPlan == null )
				return null;
			if( srcPlan.IsNew ) {
				var defaultPlan = fPlans.First();
				defaultPlan.UpdateFrom(plan);
				fPlans.Insert(0, srcPlan);
				Plans.Refresh();

				// HACK! due current implementation the query plan items ares nt bound to the UI directly.
				return defaultPlan;
			}

			fPlans.Add(srcPlan);
			fPlans.ForEach(p => p?.UpdateName());
			Plans.Refresh();

			return null;
		}

		private void _SelectResultsSet(int whereto) {
			// Convert to zero-based index
			fWhereTo = whereto - 1;
			// The menu passes 1 to 4; for 3, fWhereTo becomes 2 while the label is formatted with
			// 3.
			SelectResultSet   = string.Format((string)fNls.btnSelectResultSet, whereto);
			SelectResultSetTT = string.Format((string)fNls.btnSelectResultSetTT, whereto);
			// Both properties have plain setters, so their changes are announced here.
			OnPropertyChanged(nameof(SelectResultSet));
			OnPropertyChanged(nameof(SelectResultSetTT));
		}
	}
}
