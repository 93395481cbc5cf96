using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.View
{
    /// <summary>
    /// Bindable view model for a search result row over the found object: its name, the object's
    /// fields by name (Object[FileRef]), the icons in ViewData and the search summary.
    /// </summary>
    public sealed class ResultItem : BindableBase
    {
        private ObjectImages fImages;
        private bool fIsSelected;

        internal ResultItem(ICmsObject obj, ObjectImages images)
        {
            Object = obj;
            fImages = images;
        }

        public ICmsObject Object { get; }
        public CmsId Id => Object.Id;
        public string ChronicleId => Object.ChronicleId;
        public string Name => Object.Name;
        public string ServerRelativeUrl => Object.ServerRelativeUrl;
        public string Format => Object.Format;
        public bool IsDocument => Object.IsDocument;
        public bool IsEditable => Object.IsEditable;
        public bool IsReadOnly => Object.IsReadOnly;
        public string Summary => Object["HitHighlightedSummary"];
        public bool HasSummary => Summary.HasValue();

        public bool IsSelected
        {
            get { return fIsSelected; }
            set { SetProperty(ref fIsSelected, value); }
        }

        public object ViewData => new Dictionary<string, object>
        {
            ["LockIcon"] = fImages?.LockIcon(Object.Lock),
            ["TypeIcon"] = fImages?.FileIcon(Object),
            ["Lock"]     = Object.Lock,
            ["Type"]     = Object.Format
        };

        /// <summary>
        /// Whether the filter accepts this row: the name for FileLeafRef, else the field of that name.
        /// </summary>
        internal bool Select(FilterItem filter)
        {
            return filter.Accepts(filter.FieldName == "FileLeafRef" ? Name : Object[filter.FieldName]);
        }

        /// <summary>
        /// Takes the changes of an updated object; null (not updated) leaves the row as it is.
        /// </summary>
        internal void PatchDiffFrom(ICmsObject newObj, ObjectImages images)
        {
            if (newObj == null) { return; }
            Object.PatchDiffFrom(newObj);
            fImages = images;
            OnAllPropertiesChanged();
        }
    }
}
