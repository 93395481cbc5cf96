/*
 * View model for the result list of a select dialog: each QueryExecuted event wraps the queried
 * objects in ResultItem instances, orders them by descending score and replaces the bound list,
 * then rebuilds the summary text. The view reports its selection through Select, and the Select,
 * Edit and View commands hand a Selection of the underlying objects to the callbacks stored by
 * Initialize before publishing ActionDone. Navigation and close only publish messages on the
 * shared pub/sub service. Purge releases the services, selection and callbacks.
 */
#pragma warning disable 1591

using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Select
{
	internal sealed class ResultsPageModel
		: DalveRo.Kit.Wpf.Mvvm.BindableBase
		, DalveRo.Kit.IPurgeable
		, IObjectListView
	{
		public ResultsPageModel(IServices services)
		{
			fServices = services;
			_Initialize();
		}

		public void Purge()
		{
			// The null check on the services makes a second Purge skip the pub/sub purge instead
			// of dereferencing null.
			if (fServices != null)
			{
				_PubSub.Purge();
				fServices = null;
			}

			fSelectedItems = null;
			fSelect = null;
			fEdit = null;
			fView = null;
		}

		private DalveRo.Kit.Events.IPubSub _PubSub
		{
			get
			{
				return fServices.PubSub;
			}
		} 
		
		private DalveRo.DS.Common.IImages _Images
		{
			get
			{
				return fServices.Images;
			}
		}

		private DalveRo.DS.Common.INls _Nls
		{
			get
			{
				return fServices.Nls;
			}
		}
		
		public object Nls
		{
			get;
			private set;
		}
		
		public string Summary
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Built over fItems on each read, so the view sees the items that Handle put there.
		/// </summary>
		public System.ComponentModel.ICollectionView ObjectsView
		{
			get
			{
				return System.Windows.Data.CollectionViewSource.GetDefaultView(fItems);
			}
		}

		public System.Windows.Input.ICommand GotoNavCommand
		{
			get;
			private set;
		}

		public System.Windows.Input.ICommand GotoSearchCommand
		{
			get;
			private set;
		}

		public System.Windows.Input.ICommand SelectCommand
		{
			get;
			private set;
		}

		public System.Windows.Input.ICommand CloseCommand
		{
			get;
			private set;
		}

		public System.Windows.Input.ICommand EditCommand
		{
			get;
			private set;
		}

		public System.Windows.Input.ICommand ViewCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// A new array is built on every read, and each of its fields is marked as not movable.
		/// </summary>
		public System.Collections.Generic.IList<DalveRo.DS.Common.Models.Field> FixedFields
		{
			get
			{
				return new DalveRo.DS.Common.Models.Field[]
				{
					new DalveRo.DS.Common.Models.Field { SortPath = "ViewData[Lock]" },
					new DalveRo.DS.Common.Models.Field { SortPath = "ViewData[a_content_type]" },
					_PropField("object_name"),
					_PropField("score"),
					_PropField("r_modify_date")
				}
				.ForEach(f => f.Movable = false) as System.Collections.Generic.IList<DalveRo.DS.Common.Models.Field>;
			}
		}

		public System.Collections.Generic.IEnumerable<DalveRo.DS.Common.Models.Field> Fields
		{
			get;
			private set;
		}

		public bool MenuVisible
		{
			get
			{
				// Always false, so no menu is offered for this list.
				return false;
			}
		}
		
		/// <summary>
		/// The old selection is dropped first; every selected entry must be a ResultItem, or Cast
		/// throws while the list is being filled.
		/// </summary>
		public void Select(System.Collections.IList selectedItems)
		{
			fSelectedItems.Clear();
			
			fSelectedItems.AddRange(selectedItems.Cast<ResultItem>());
		}

		public void DefaultAction(object selectedItem)
		{
		}
		
		/// <summary>
		/// Edit and View are optional; Select is called without a null check, so it must be set
		/// before SelectCommand runs.
		/// </summary>
		public void Initialize(System.Action<DalveRo.DS.Common.Models.Selection> select,
			System.Action<DalveRo.DS.Common.Models.Selection> edit = null, System.Action<DalveRo.DS.Common.Models.Selection> view = null)
		{
			fSelect = select;
			fEdit = edit;
			fView = view;
		}

		public void Handle(DalveRo.DS.Common.Events.QueryExecuted e)
		{
			_UpdateSummary(e);
			
			// OrderByDescending is stable, so objects with equal scores keep the order in which
			// the query returned them.
			var results 
				= e.Objects
					.Select(obj => new ResultItem(obj, _Images))
					.OrderByDescending(r => r.Score);

			fItems.Clear();

			fItems.AddRange(results);

			// Only Summary needs an explicit change notice here; the list reaches the view through
			// the observable collection behind ObjectsView.
			_Refresh();
		}
		
		private void _GotoNav()
		{
			_PubSub.Publish(new DalveRo.DS.Select.Commands.GotoNav());
		}
		 
		private void _GotoSearch()
		{
			_PubSub.Publish(new DalveRo.DS.Select.Commands.GotoSearch());
		}

		private void _Select()
		{
			fSelect(_Selection);

			_PubSub.Publish(new DalveRo.DS.Select.Events.ActionDone());
		}

		/// <summary>
		/// Edit and View end the dialog as Select does.
		/// </summary>
		private void _Act(System.Action<DalveRo.DS.Common.Models.Selection> act)
		{
			// With no callback the command does nothing, and no ActionDone is published.
			if (act == null) return;
			act(_Selection);
			_PubSub.Publish(new DalveRo.DS.Select.Events.ActionDone());
		}

		private void _Close()
		{
			_PubSub.Publish(new DalveRo.DS.Select.Commands.RequestClose());
		}
		
		private void _Initialize()
		{
			_InitializeCommands();
			_InitializeNls();
		}
		
		private void _InitializeFields(System.Collections.Generic.IEnumerable<DalveRo.DS.Common.Models.Field> fields)
		{
			if (fields == null)
			{
				return;
			}

			Fields = fields.Select(field => _PropField(field.Name, field.Display)).ToArray();
		}
		
		private void _InitializeCommands()
		{
			GotoNavCommand = new DalveRo.Kit.Wpf.Commands.DelegateCommand(_GotoNav);
			GotoSearchCommand = new DalveRo.Kit.Wpf.Commands.DelegateCommand(_GotoSearch);
			SelectCommand = new DalveRo.Kit.Wpf.Commands.DelegateCommand(_Select);
			CloseCommand = new DalveRo.Kit.Wpf.Commands.DelegateCommand(_Close);
			EditCommand = new DalveRo.Kit.Wpf.Commands.DelegateCommand(() => _Act(fEdit));
			ViewCommand = new DalveRo.Kit.Wpf.Commands.DelegateCommand(() => _Act(fView));
		}

		private void _InitializeNls()
		{
			// Keys are prefixed by _NlsKey, so "btnSelect" is looked up as "Select_btnSelect".
			var t = _T(_Nls);

			// An anonymous object, so the view binds to these texts by the property names given
			// here.
			Nls = new 
			{
				Summary = t("lblSummary"),
				GotoNav = t("btnGotoNavTT"),
				GotoSearch = t("btnGotoSearchTT"),
				Select = t("btnSelect"),
				Close = t("btnClose")
			};
		}
		
		private DalveRo.DS.Common.Models.Selection _Selection
		{
			get
			{
				// A snapshot array of the wrapped objects, in the order the view last reported
				// them.
				return new DalveRo.DS.Common.Models.Selection(fSelectedItems.Select(item => item.Object).ToArray());
			}
		}

		private string _NlsKey(string key)
		{
			return "Select_" + key;
		}

		private System.Func<string, string> _T(DalveRo.DS.Common.INls nls)
		{
			return name => nls[_NlsKey(name)];
		}

		/// <summary>
		/// Without a display text the label comes from the "Df_" key, so "object_name" reads
		/// "Df_object_name" and binds and sorts on "ViewData[object_name]".
		/// </summary>
		private DalveRo.DS.Common.Models.Field _PropField(string name, string display = null)
		{
			return new DalveRo.DS.Common.Models.Field
			{
				Name = name,
				Display = (display.HasValue() ? display : _Nls["Df_" + name]),
				Type = DalveRo.Kit.Models.FieldType.TextBased,
				BindingPath = string.Format("ViewData[{0}]", name),
				SortPath = string.Format("ViewData[{0}]", name)
			};
		}
		
		private void _UpdateSummary(DalveRo.DS.Common.Events.QueryExecuted e)
		{
            // With three objects and no query data the summary is the "lblSummary2" text with 3 as
            // {0}; with data, {1} and {2} get its Text and Where.
            int count = e.Objects.Count();
			
			if (e.Data == null)
			{
				var template = _T(_Nls)("lblSummary2");
				Summary = string.Format(template, count);
			}
			else
			{
				string template = _T(_Nls)("lblSummary");
				Summary = string.Format(template, count, e.Data.Text, e.Data.Where);
			}
		}

		private void _Refresh()
		{
			OnPropertyChanged(() => Summary);
		}

		private IServices fServices;
		private System.Collections.ObjectModel.ObservableCollection<ResultItem> fItems = new System.Collections.ObjectModel.ObservableCollection<ResultItem>();
		private System.Collections.Generic.List<ResultItem> fSelectedItems = new System.Collections.Generic.List<ResultItem>();
		private System.Action<DalveRo.DS.Common.Models.Selection> fSelect;
		private System.Action<DalveRo.DS.Common.Models.Selection> fEdit;
		private System.Action<DalveRo.DS.Common.Models.Selection> fView;
	}
}
