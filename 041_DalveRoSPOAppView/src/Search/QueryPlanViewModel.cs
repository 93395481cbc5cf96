/*
 * Backs the condition editor of a search query. The assigned QueryPlanItem is expanded into
 * ConditionItem rows, held in an observable list and exposed as a collection view, and UpdatePlan
 * folds those rows back into the plan. Every row shares the same logic groups and field list, and
 * that field list is kept a superset of the fields the conditions use. Commands edit the rows and
 * report the affected row through NotifyView, and Purge detaches the change handler.
 */
using System.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.View.Search
{
	internal sealed class QueryPlanViewModel : BindableBase, IPurgeable
	{
		public QueryPlanViewModel(ISettings settings)
		{
			// This setting replaces the field's Constants.RowLimit start value and is applied only
			// to new plans in _Initialize.
			fDefaultRowLimit = settings.SearchRowLimit;
			IsKQLEnabled = settings.SearchKQLEnabled;
			Conditions = new ListCollectionViewEx(fConditions);
			fConditions.CollectionChanged += _CollectionChanged;
		}

		public void Purge()
		{
			if (fConditions != null)
			{
				fConditions.CollectionChanged -= _CollectionChanged;
			}
			NotifyView = null;
			this.Nullify();
		}

		public object Nls { get; set; }

		public bool IsKQLEnabled { get; private set; }

		public ICollectionView Conditions { get; }

		public QueryPlanItem Plan
		{
			get => fPlan;
			set
			{
				// Assigning a different item rebuilds the rows from that item's conditions, while
				// assigning null keeps the current rows.
				if (SetProperty(ref fPlan, value))
				{
					fPlan = value;
					_Initialize(value);
					OnPropertyChanged("Plan");
				}
			}
		}

		public ICommand AddConditionCommand => new DelegateCommand(_AddCondition);

		public ICommand RemoveConditionCommand => new DelegateCommand(_RemoveCondition);

		public ICommand ClearConditionsCommand => new DelegateCommand(_ClearConditions);

		public ICommand MoveUpConditionCommand => new DelegateCommand(_MoveUpCondition);

		public ICommand MoveDownConditionCommand => new DelegateCommand(_MoveDownCondition);

		public bool HasConditions => !fConditions.IsEmpty();

		/// <summary>
		/// Writes the rows' conditions into the item in row order, commits the Where XML, and
		/// returns the underlying plan.
		/// </summary>
		public QueryPlan UpdatePlan()
		{
			var conditions = fConditions.Select((c) => c.Condition).ToArray();
			fPlan.Update(conditions);
			fPlan.UpdateWhereXml();
			return fPlan.Plan;
		}

		public void OnViewLoaded() => Conditions.Refresh();

		/// <summary>
		/// Replaces the available fields, then re-adds any field used by an existing row so that no
		/// row points at a field missing from the list.
		/// </summary>
		public void Initialize(IEnumerable<QueryField> fields)
		{
			fQueryFields.ReplaceRange(fields);
			var conditions = fConditions.Select((item) => item.Condition);
			_SyncFields(conditions);
		}

		void _Initialize(QueryPlanItem plan)
		{
			if (plan == null)
			{
				return;
			}

			if (plan.IsNew)
			{
				plan.RowLimit = fDefaultRowLimit;
			}

			_SyncFields(plan.Conditions);
			var conditions = from condi in plan.Conditions
							 select new ConditionItem(condi, fGroups, fQueryFields);
			fConditions.ReplaceRange(conditions);
		}

		public System.Action<object> NotifyView { get; set; }

		void _AddCondition()
		{
			fConditions.ForEach((c) => c.IsSelected = false);
			var newItem = new ConditionItem(fGroups, fQueryFields) { IsSelected = true };
			fConditions.Add(newItem);
			Conditions.MoveCurrentTo(newItem);
			NotifyView?.Invoke(newItem);
		}

		void _RemoveCondition()
		{
			// The selection is copied first so that removal doesn't change the sequence being
			// read.
			var items = fConditions.Where((c) => c.IsSelected).ToArray();
			fConditions.RemoveRange(items);
		}

		void _ClearConditions()
		{
			fConditions.Clear();
		}

		void _MoveUpCondition()
		{
			var item = fConditions.MoveUp((fi) => fi.IsSelected);
			NotifyView?.Invoke(item);
		}

		void _MoveDownCondition()
		{
			var item = fConditions.MoveDown((fi) => fi.IsSelected);
			NotifyView?.Invoke(item);
		}

		void _CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Recomputed on every change so that only the row at index 0 has IsFirst; after the
			// first row is removed, the former second row becomes first.
			for (var i = 0; i < fConditions.Count; i++)
			{
				fConditions[i].IsFirst = i == 0;
			}
		}

		void _SyncFields(IEnumerable<Condition> conditions)
		{
			var fields = from condi in conditions
						 select condi.Field;
			var selected = fields.ToArray();
			// Except yields distinct values, so conditions on fields A, A and B with B already
			// listed add A once. ToArray materializes the result before AddRange, because Except
			// reads fQueryFields lazily.
			var mayBeMissed = selected.Except(fQueryFields);
			fQueryFields.AddRange(mayBeMissed.ToArray());
		}

		IList fGroups = LogicGroup.Default.ToArray();

		ObservableCollection<QueryField> fQueryFields = new ObservableCollection<QueryField>();

		ObservableCollection<ConditionItem> fConditions = new ObservableCollection<ConditionItem>();

		int fDefaultRowLimit = Constants.RowLimit;

		QueryPlanItem fPlan;
	}
}
