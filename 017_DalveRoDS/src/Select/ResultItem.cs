using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Linq.Expressions;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
    /// <summary>
    /// Wraps a CMS object as a result row: Score parses the object's "score" entry, and ViewData
    /// builds a dictionary for display.
    /// </summary>
    internal sealed class ResultItem : BindableBase
    {
        public ResultItem(ICmsObject obj, IImages images)
        {
            Object = obj;
            Images = images;
        }


        public IImages Images { get; private set; }


        public ICmsObject Object { get; private set; }


        public double Score
        {
            get
            {
                if (Object != null)
                {
                    return (Object.Data["score"] as string).ToDouble();
                }
                return 0d;
            }
        }


        /// <summary>
        /// Copies the object's data into a new dictionary so the display changes below leave
        /// Object.Data untouched.
        /// </summary>
        public object ViewData
        {
            get
            {
                if (Object == null)
                {
                    return null;
                }

                // A copy of the object's data dictionary is changed and returned as the row's
                // view data.
                var data = new Dictionary<string, object>(Object.Data);
                // Turns the fractional score into a truncated percentage: 0.873 becomes 87.3, the
                // int cast gives 87, shown as "87%".
                double val = data["score"].ToString().ToDouble();
                data["score"] = string.Format("{0}%", (int)(100 * val));

                data["LockIcon"] = _LockIcon;
                data["Lock"] = Object.Lock;

                data["TypeIcon"] = _TypeIcon;
                // An empty "a_content_type" entry is added when missing so that every row offers
                // the key for binding.
                if (data.ContainsKey("a_content_type") == false)
                {
                    data["a_content_type"] = string.Empty;
                }

                return data;
            }
        }


        /// <summary>
        /// Picks the indicator by lock state: locked by the current user, locked by someone else,
        /// or the blank image for any other state.
        /// </summary>
        private BitmapImage _LockIcon
        {
            get
            {
                if (Object.Lock == CmsLock.LockedByMe)
                {
                    return Images["indicator\\i_locked_by_you_16"];
                }
                else if (Object.Lock == CmsLock.LockedByOther)
                {
                    return Images["indicator\\i_locked_by_another_16"];
                }
                return Images.Blank;
            }
        }


        private BitmapImage _TypeIcon
        {
            get 
            {
                // Gives null when no image set was supplied, so the type column then shows no
                // icon.
                return (Images != null) ? Images.TypeIcon(Object) : null;
            }
        }
    }
}
