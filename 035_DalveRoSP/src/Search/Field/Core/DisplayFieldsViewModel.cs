/*
 * Keeps the ordered list of fields shown in search results and takes fields added by command or by
 * drag and drop. Initialize rebuilds the list from saved fields, looking up each name in the
 * available fields. Adding and dropping go through the shared base, which skips fields whose name
 * is already in the list and reports changes.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Domain.Search.Plan;
using DalveRo.SP.ViewModel;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Wpf.Library.DnD;

namespace DalveRo.SP.Search.Field.Core
{
    internal sealed class DisplayFieldsViewModel
        : SearchFieldsViewModelBase<IFieldInfoViewModel>, IDisplayFieldsViewModel, IDropTarget
    {
        public DisplayFieldsViewModel(IObjectModeMonitor modeMonitor)
            : base(modeMonitor)
        {
        }

        public void Initialize(IEnumerable<IFieldInfo> allFields, IEnumerable<ISearchField> searchFields)
        {
            Fields.Clear();

            // Keeps the saved order. A saved name with no available field adds nothing, and
            // available fields that share a name are each added.
            foreach (var field in searchFields.SelectMany(
                    sf => allFields.Where(f => f.Name == sf.Name)))
                Fields.Add(new FieldInfoViewModel(field));
        }

        /// <summary>
        /// A null sequence is ignored; otherwise each field is wrapped and appended, since no
        /// target is passed.
        /// </summary>
        public void AddFields(IEnumerable<IFieldInfo> fields)
        {
            if (fields == null) return;

            var fieldViewModels = fields.Select(_CreateItem);

            _AddOrInsertFields(fieldViewModels, null);
        }

        /// <summary>
        /// The copy reports to the new monitor, not the old one.
        /// </summary>
        public IDisplayFieldsViewModel Clone(IObjectModeMonitor modeMonitor)
        {
            var manager = new DisplayFieldsViewModel(modeMonitor);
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

        protected override IFieldInfoViewModel _CreateItem(IFieldInfo fieldInfo)
        {
            return new FieldInfoViewModel(fieldInfo);
        }
    }
}
