/*
 * Keeps the ordered list of sort fields with their directions. Initialize rebuilds it from saved
 * fields by looking up each name in the available fields. Entries created from dragged field infos
 * start ascending.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library.DnD;

namespace DalveRo.SP.Search.Field.Core
{
    internal sealed class OrderByFieldsViewModel
        : SearchFieldsViewModelBase<IOrderByFieldViewModel>, IOrderByFieldsViewModel, IDropTarget
    {
        public OrderByFieldsViewModel(IObjectModeMonitor modeMonitor)
            : base(modeMonitor)
        {
        }

        public void Initialize(IEnumerable<IFieldInfo> allFields, IEnumerable<ISearchField> searchFields)
        {
            Fields.Clear();

            // Built once, so the lookup for each saved field does not enumerate the source again.
            var afs = allFields.ToArray();

            foreach (var sf in searchFields)
            {
                // Takes the first available field with that name; saved fields without one are
                // skipped.
                var f = afs.FirstOrDefault(_f => _f.Name == sf.Name);

                if (f == null) continue;

                // Any direction other than Descending becomes ascending.
                Fields.Add(new OrderByFieldViewModel(_ModeMonitor, f, sf.SortDirection != SortDirection.Descending));
            }
        }

        public IOrderByFieldsViewModel Clone(IObjectModeMonitor modeMonitor)
        {
            var manager = new OrderByFieldsViewModel(modeMonitor);
            manager.Fields.AddRange(Fields);
            return manager;
        }

        void IDropTarget.DragOver(DropInfo dropInfo)
        {
            _DragOver(dropInfo);
        }

        void IDropTarget.Drop(DropInfo dropInfo)
        {
            _Drop(dropInfo);
        }

        protected override IOrderByFieldViewModel _CreateItem(IFieldInfo fieldInfo)
        {
            return new OrderByFieldViewModel(_ModeMonitor, fieldInfo);
        }
    }
}
