/*
 * Holds the fields a search may use and two lists chosen from them: fields to display and fields
 * to sort by, each kept by its own manager view model. The constructors chain down to a
 * parameterless one that creates the add command. The public constructors then create both
 * managers, load the available fields from a profile and, if given, fill the lists from saved
 * search fields. Load must run before Initialize, because Initialize matches saved fields by name
 * against AllFields. Build passes both lists to a search fields builder in their current order.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.Domain.Search.Plan.Builder;
using DalveRo.SP.Search.Field;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.Search.Core
{
    internal sealed class SearchFieldsViewModel : NotificationObject, ISearchFieldsViewModel
    {
        /// <summary>
        /// Runs the constructor chain first, so AllFields is loaded before the saved display and
        /// sort fields are matched against it.
        /// </summary>
        public SearchFieldsViewModel(IObjectModeMonitor modeMonitor, IFieldsProfile fieldsProfile,
            ISearchFields searchFields)
            : this(modeMonitor, fieldsProfile)
        {
            Initialize(searchFields);
        }

        public SearchFieldsViewModel(IObjectModeMonitor modeMonitor, IFieldsProfile fieldsProfile)
            : this(modeMonitor)
        {
            Load(fieldsProfile);
        }

        /// <summary>
        /// Both managers get the same monitor, so an edit in either list reports through it.
        /// </summary>
        private SearchFieldsViewModel(IObjectModeMonitor modeMonitor)
            : this()
        {
            DisplayFieldsManager = new Field.Core.DisplayFieldsViewModel(modeMonitor);
            OrderByFieldsManager = new Field.Core.OrderByFieldsViewModel(modeMonitor);
        }

        private SearchFieldsViewModel()
        {
            _InitializeCommands();
        }

        /// <summary>
        /// True when no available fields were loaded, as after Load with a null profile.
        /// </summary>
        public bool ShouldLoad
        {
            get { return AllFields.IsEmpty(); }
        }

        public IEnumerable<IFieldInfo> AllFields { get; private set; }

        public IDisplayFieldsViewModel DisplayFieldsManager { get; private set; }

        public IOrderByFieldsViewModel OrderByFieldsManager { get; private set; }

        /// <summary>
        /// Returns the manager's own collection, so clearing or changing it here changes the
        /// manager's list.
        /// </summary>
        public ObservableCollection<IFieldInfoViewModel> DisplayFields
        {
            get { return DisplayFieldsManager.Fields; }
        }

        public ObservableCollection<IOrderByFieldViewModel> OrderByFields
        {
            get { return OrderByFieldsManager.Fields; }
        }

        public ICommand AddDisplayFieldsCommand { get; private set; }

        /// <summary>
        /// Replaces both lists with the saved fields found in AllFields; a saved name with no match
        /// there is dropped.
        /// </summary>
        public void Initialize(ISearchFields fields)
        {
            DisplayFieldsManager.Initialize(AllFields, fields.DisplayFields);
            OrderByFieldsManager.Initialize(AllFields, fields.OrderByFields);

            _UpdateDisplay();
        }

        public void Load(IFieldsProfile fieldsProfile)
        {
            // A null profile gives an empty array rather than null, so later name matching and
            // ShouldLoad still work.
            AllFields = fieldsProfile == null ? new IFieldInfo[0] : fieldsProfile.VisibleFields;

            _UpdateDisplay();
        }

        /// <summary>
        /// Sort fields go to the builder as pairs of field and ascending flag; a field set to
        /// descending is passed with false.
        /// </summary>
        public ISearchPlanBuilder Build(ISearchFieldsBuilder builder)
        {
            return builder.Prepare()
                          .AddDisplayFields(
                              DisplayFields.Select(df => df.FieldInfo))
                          .AddOrderByFields(
                              OrderByFields.Select(
                                  of => new Tuple<IFieldInfo, bool>(of.FieldInfo, of.IsAscending)))
                          .Build();
        }

        /// <summary>
        /// Uses the parameterless constructor, so the copy gets its own add command and managers
        /// cloned for the new monitor, and it shares the AllFields sequence.
        /// </summary>
        public ISearchFieldsViewModel Clone(IObjectModeMonitor modeMonitor)
        {
            return new SearchFieldsViewModel()
            {
                AllFields = AllFields,
                DisplayFieldsManager = DisplayFieldsManager.Clone(modeMonitor),
                OrderByFieldsManager = OrderByFieldsManager.Clone(modeMonitor)
            };
        }

        /// <summary>
        /// Empties both lists in place but keeps AllFields, so the lists can be filled again
        /// without a reload.
        /// </summary>
        public void Reset()
        {
            DisplayFields.Clear();
            OrderByFields.Clear();
        }

        /// <summary>
        /// The command parameter is cast to a non-generic list whose items must all be IFieldInfo;
        /// the manager skips fields already in the display list.
        /// </summary>
        private void _AddDisplayFields(object items)
        {
            var fields = ((IList) items).Cast<IFieldInfo>();

            DisplayFieldsManager.AddFields(fields);

            RaisePropertyChanged(() => DisplayFields);
        }

        private void _InitializeCommands()
        {
            AddDisplayFieldsCommand = new DelegateCommand<object>(_AddDisplayFields);
        }

        /// <summary>
        /// Raises change for all three lists because Load replaces AllFields and Initialize refills
        /// both lists.
        /// </summary>
        private void _UpdateDisplay()
        {
            RaisePropertyChanged(() => AllFields);
            RaisePropertyChanged(() => DisplayFields);
            RaisePropertyChanged(() => OrderByFields);
        }
    }
}
