/*
 * Answers the base filter's per-row questions for object list items: the document and container
 * flags, and field values by key, with a null value read as an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.View.Docbase;
using DalveRo.Kit.Wpf.Search;

namespace DalveRo.SPO.View
{
    sealed class ObjectItemFilter : FilterViewModelBase
    {
        #region overrides

        protected override bool _IsDocumentCore(object obj)
        {
            // dynamic binds IsDocument at run time, so any row type that has that property works
            // here.
            return ((dynamic)obj).IsDocument;
        }

        protected override bool _IsContainerCore(object obj)
        {
            return ((dynamic)obj).IsContainer;
        }

        protected override IEnumerable<string> _GetValuesCore(object obj, IEnumerable<string> keys)
        {
            var x = obj as IObjectItem;
            return keys.Select(key => x.GetData(key) ?? string.Empty);
        }

        #endregion
    }
}
