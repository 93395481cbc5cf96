/*
 * Orders object items in a data grid by the grid's sort descriptions, comparing two rows at a
 * time. Compare first lets the base sorter settle the pair, then tries each description in turn,
 * and the first non-zero result wins. Lock and type columns sort by fixed weights, and names and
 * file types use string comparison. After Purge every pair compares as equal.
 */
using System;
using System.ComponentModel;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Behaviors;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase
{
	internal sealed class ObjectListViewSorter : DataGridCustomSorter, IPurgeable
    {
        #region Public Overrides

	    public override Int32 Compare(Object x, Object y)
	    {
		    // Once purged, every pair reports equal, so a sort still running against a discarded
		    // view leaves the order as it is.
		    if (fDisposed) return 0;

		    var i1 = x as IObjectItem;
		    var i2 = y as IObjectItem;

            // A value from the base comparison is final; the per-column logic runs only when the
            // base returns null.
            var r = base._Compare(i1, i2);
            if (r.HasValue) return r.Value;

            foreach (var d in fDescriptions)
		    {
			    var c = _Compare(i1, i2, d);

			    if (c != default(Int32)) return c;
		    }
		    return default(Int32);
	    }

        #endregion
        #region Fields

        private Boolean fDisposed;

        #endregion
        #region IPurgeable

        public void Purge()
        {
            fDisposed = true;
        }

        #endregion

        #region Compare

        /// <summary>
        /// Property names the switch does not know give 0, so they never break a tie. Any direction
        /// other than the default (ascending) negates the result, so the same weights serve both
        /// directions.
        /// </summary>
        private Int32 _Compare(IObjectItem x, IObjectItem y, SortDescription desc)
	    {
		    var c = default(Int32);

		    switch (desc.PropertyName)
		    {
		        case "ViewData[Lock]":
		        {
		            c = _CompareLock(x, y);
		        }
		        break;
                case "ViewData[Type]":
		        {
		            c = _CompareType(x, y);
		        }
		        break;
		        case nameof(IObjectItem.Name):
		        {
		            c = _Compare(x.Name, y.Name);
                }
		        break;
		    }
		    return desc.Direction != default(ListSortDirection) ? c * -1 : c;
	    }
	    private Int32 _CompareLock(IObjectItem x, IObjectItem y)
	    {
	        // Higher weights sort later in ascending order. For example, x Edit and y None give 1
	        // - 0 = 1, so x follows y. Any lock not listed weighs 3 and sorts last.
	        Int32 Weight(CmsLock @lock)
	        {
                switch (@lock)
                {
                    case CmsLock.None:
                    {
                        return 0;
                    }
                    case CmsLock.Edit:
                    {
                        return 1;
                    }
                    case CmsLock.WorkSet:
                    {
                        return 2;
                    }
                    default:
                    {
                        return 3;                        
                    }
                }
	        }
	        return Weight(x.Lock) - Weight(y.Lock);
	    }
        private Int32 _CompareType(IObjectItem x, IObjectItem y)
	    {
	        // Weights are spaced by ten. A web site (0) always precedes a folder (30), and types
	        // not listed share 50.
	        Int32 Weight(CmsType type)
	        {
	            switch (type)
	            {
	                case CmsType.WebSite:
	                {
	                    return 0;
	                }
	                case CmsType.List:
	                {
	                    return 10;
	                }
	                case CmsType.DocumentLibrary:
	                {
	                    return 20;
	                }
	                case CmsType.Folder:
	                {
	                    return 30;
	                }
	                case CmsType.DocumentSet:
	                {
	                    return 40;
	                }
	                default:
	                {
	                    return 50;
	                }
	            }
	        }
	        var c = Weight(x.BaseType) - Weight(y.BaseType);

	        // Equal weights are refined only when x is a document, and then only by the file type
	        // value each item holds under this key.
	        if (c == 0 && x.IsDocument)
	        {
	            const String FileType = "File_x0020_Type";

	            c = _Compare(x.GetData(FileType), y.GetData(FileType));	            
	        }
	        return c;
        }
        private Int32 _Compare(String x, String y)
        {
            return NativeMethods.StrCmpLogical(x, y);
        }

        #endregion
    }
}
