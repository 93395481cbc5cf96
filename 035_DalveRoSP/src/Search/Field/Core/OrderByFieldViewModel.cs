/*
 * One entry in the sort list: a field and its direction. Changing the direction reports to the
 * change monitor. The constructor stores the monitor first because it sets the direction through
 * that reporting setter.
 */
using System.Linq.Expressions;
using DalveRo.Wpf.Library.Base;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.ViewModel;

namespace DalveRo.SP.Search.Field.Core
{
    internal sealed class OrderByFieldViewModel
        : NotificationObject, IOrderByFieldViewModel, IFieldInfoViewModel, IMatchable<IFieldInfoViewModel>
    {
        private readonly IObjectModeMonitor fModeMonitor;
        private bool fIsAscending = true;

        public OrderByFieldViewModel(IObjectModeMonitor modeMonitor, IFieldInfo fieldInfo, bool isAscending = true)
        {
            fModeMonitor = modeMonitor;

            FieldInfo = fieldInfo;
            IsAscending = isAscending;
        }

        public IFieldInfo FieldInfo { get; private set; }

        public string Name
        {
            // Gives an empty string when there is no field, so display and matching need no null
            // check.
            get { return FieldInfo != null ? FieldInfo.Name : string.Empty; }
        }

        public string DisplayName
        {
            get { return FieldInfo != null ? FieldInfo.DisplayName : string.Empty; }
        }

        public bool IsAscending
        {
            get { return fIsAscending; }
            set
            {
                if (SetValue(ref fIsAscending, value, () => IsAscending))
                    fModeMonitor.NotifyChange();
            }
        }

        /// <summary>
        /// Compares by Name only, so two entries for the same field match whatever their
        /// directions.
        /// </summary>
        public bool MatchTo(IFieldInfoViewModel other)
        {
            return other != null && Name.Match(other.Name);
        }
    }
}
