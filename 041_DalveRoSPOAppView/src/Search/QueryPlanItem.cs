/*
 * Wraps a QueryPlan for WPF binding, passing most properties straight through to the plan and
 * raising change notifications only when a value differs. The raw Where XML is kept as editable
 * text apart from the plan and is written back only by UpdateWhereXml, so edits stay local until
 * the caller commits them. Condition and field lists are replaced wholesale through Update and the
 * list setters.
 */
using System;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Search;

namespace DalveRo.SPO.App.View.Search
{
	internal sealed class QueryPlanItem : BindableBase
	{
		/// <summary>
		/// A new plan leaves Name null, while an existing one takes the plan's name. The editor
		/// text starts as the plan's serialized Where element when the plan has one, otherwise as
		/// an empty Where skeleton.
		/// </summary>
		public QueryPlanItem(QueryPlan plan)
		{
			Plan = plan;
			if (!Plan.IsNew)
			{
				Name = Plan.Name;
			}

			fUseWhereXml = Plan.ShouldSerializeWhere();
			fWhereXml = fUseWhereXml ? Plan.Where.OuterXml : WhereTemplate;
		}

		public string Name { get; set; }

		public QueryPlan Plan { get; private set; }

		public string FilePath => Plan.FilePath;

		public string ListId => Plan.ListId;

		public bool IsNew => Plan.IsNew;

		public System.Collections.Generic.IEnumerable<Condition> Conditions => Plan.Conditions;

		public bool Recursive
		{
			get => Plan.Recursive;
			set
			{
				if (Plan.Recursive != value)
				{
					Plan.Recursive = value;
					OnPropertyChanged("Recursive");
				}
			}
		}

		public bool IsShared
		{
			get => Plan.IsShared;
			set
			{
				if (Plan.IsShared != value)
				{
					Plan.IsShared = value;
					OnPropertyChanged("IsShared");
				}
			}
		}

		public int RowLimit
		{
			get => Plan.RowLimit;
			set
			{
				if (Plan.RowLimit != value)
				{
					// The check against the old value runs before clamping, so out-of-range input
					// is still applied: 0, a negative number or anything above
					// Constants.MaxRowLimit all become MaxRowLimit.
					if (value <= 0 || value > Constants.MaxRowLimit)
					{
						value = Constants.MaxRowLimit;
					}
					Plan.RowLimit = value;
					OnPropertyChanged("RowLimit");
				}
			}
		}

		public bool IsTemplate
		{
			get => Plan.IsTemplate;
			set
			{
				if (Plan.IsTemplate != value)
				{
					Plan.IsTemplate = value;
					OnPropertyChanged("IsTemplate");
				}
			}
		}

		public string KQL
		{
			get => Plan.KQL;
			set
			{
				// The comparison ignores surrounding whitespace, so a change that only adds
				// leading or trailing spaces leaves the stored text as it is and raises no
				// notification.
				if (Plan.KQL.Trim() != value.Trim())
				{
					Plan.KQL = value;
					OnPropertyChanged("KQL");
				}
			}
		}

		public string WhereXml
		{
			get => fWhereXml;
			set
			{
				if (fWhereXml != value)
				{
					fWhereXml = value;
					OnPropertyChanged("WhereXml");
				}
			}
		}

		public bool UseWhereXml
		{
			get => fUseWhereXml;
			set
			{
				if (SetProperty(ref fUseWhereXml, value))
				{
					fUseWhereXml = value;
					OnPropertyChanged("UseWhereXml");
				}
			}
		}

		public System.Collections.Generic.IEnumerable<QueryField> DisplayFields
		{
			get => Plan.DisplayFields;
			set
			{
				Plan.DisplayFields.Clear();
				Plan.DisplayFields.AddRange(value);
			}
		}

		public System.Collections.Generic.IEnumerable<SortableField> OrderFields
		{
			get => Plan.SortableFields;
			set
			{
				Plan.SortableFields.Clear();
				Plan.SortableFields.AddRange(value);
			}
		}

		public void Update(System.Collections.Generic.IEnumerable<Condition> conditions)
		{
			Plan.Conditions.Clear();
			Plan.Conditions.AddRange(conditions);
		}

		/// <summary>
		/// Commits the editor state: with UseWhereXml on, the text is loaded into the plan; with it
		/// off, the plan's Where is cleared and the text is reset to the skeleton.
		/// </summary>
		public void UpdateWhereXml()
		{
			if (fUseWhereXml)
			{
				Plan.LoadWhere(fWhereXml);
			}
			else
			{
				Plan.LoadWhere(null);
				fWhereXml = WhereTemplate;
			}
		}

		/// <summary>
		/// Copies the file path and list id from another item, then re-reads the name from the
		/// plan.
		/// </summary>
		public void UpdateFrom(QueryPlanItem planItem)
		{
			Plan.FilePath = planItem.FilePath;
			Plan.ListId = planItem.ListId;
			UpdateName();
		}

		public void UpdateName()
		{
			if (!Plan.IsNew)
			{
				Name = Plan.Name;
				OnPropertyChanged("Name");
			}
		}

		public bool HasPath(string fp) => FilePath.MatchPath(fp);

		public bool HasConditions => !Conditions.IsEmpty();

		public bool HasDisplayFields => !DisplayFields.IsEmpty();

		/// <summary>
		/// Reading this property also refreshes ErrorMessage from the plan's error, setting it to
		/// null when there is none.
		/// </summary>
		public bool HasError
		{
			get
			{
				Exception error = Plan?.Error;
				ErrorMessage = error?.Message; return error != null;
			}
		}

		public string ErrorMessage
		{
			get => fErrorMessage;
			set
			{
				if (SetProperty(ref fErrorMessage, value))
				{
					OnPropertyChanged("ErrorMessage");
				}
			}
		}

		static readonly string WhereTemplate =
$"<Where>{Environment.NewLine}{Environment.NewLine}</Where>";

		static public string NewQueryName { get; set; }

		string fWhereXml;

		bool fUseWhereXml;

		string fErrorMessage;
	}
}
