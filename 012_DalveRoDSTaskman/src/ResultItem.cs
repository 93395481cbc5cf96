using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Taskman {
  /// <summary>
  /// Represents a search-result item.
  /// </summary>
  internal sealed class ResultItem : BindableBase {
    /// <summary>
    /// Initializes a <see cref="ResultItem"/> object with the CMS object for displaying, and image store.
    /// </summary>
    public ResultItem(ICmsObject obj, IImages images) {
      Object = obj;
      Images = images;
    }

    /// <summary>
    /// The image store.
    /// </summary>
    public IImages Images { get; private set; }
    /// <summary>
    /// The CMS object for displaying.
    /// </summary>
    public ICmsObject Object { get; private set; }

    /// <summary>
    /// The object ID.
    /// </summary>
    public string ObjectId { get { return Object?.Id?.ObjectId; } }
    /// <summary>
    /// Whether the object is editable.
    /// </summary>
    public bool IsEditable { get { return Object == null || Object.Lock == CmsLock.Self; } }
    /// <summary>
    /// Whether the object is read-only.
    /// </summary>
    public bool IsReadOnly { get { return Object == null || Object.Lock == CmsLock.Other; } } 
    /// <summary>
    /// Whether the object is a virtual document.
    /// </summary>
    public bool IsVdm { get { return Object?.IsVdm() ?? false; } }
    /// <summary>
    /// The content format of the object.
    /// </summary>
    public string Format {
      get {
        if (Object != null) {
          // The indexer is used directly, so an object whose data lacks "a_content_type" fails
          // here.
          return Object.Data["a_content_type"] as string;
        }
        return string.Empty;
      }
    }
    /// <summary>
    /// The score of the object.
    /// </summary>
    public double Score {
      get {
        if (Object != null) {
          // This reads the raw "score" entry, which ViewData leaves as it is.
          var score = Object.Data["score"] as string;
          return score.ToDouble(0d);
        }
        return 0;
      }
    }

    /// <summary>
    /// The object data for displaying.
    /// </summary>
    public object ViewData {
      get {
        if (Object == null) {
          return null;
        }
        IDictionary<string, object> data = new Dictionary<string, object>(Object.Data);
        // The incoming score is a fraction; the copy gets a whole percent string, so 0.873
        // becomes "87%", and the object's own data keeps the fraction.
        var score = data["score"].ToString().ToDouble(0d);
        data["score"] = string.Format("{0}%", (int) (score*100));
        data["LockIcon"] = _LockIcon;
        data["Lock"] = Object.Lock;
        data["TypeIcon"] = _TypeIcon;
        // Missing content types get an empty string so the format column binds to a value instead
        // of a missing key.
        if (!data.ContainsKey("a_content_type")) {
          data["a_content_type"] = string.Empty;
        }
        return data;
      }
    }

    /// <summary>
    /// Synchronizes the object.
    /// </summary>
    public void Sync(ICmsData datum) {
      var o = Object;
      // Only the current version of the same chronicle is merged; a null object or a different
      // chronicle leaves this item unchanged.
      if (_ShouldSync(datum)) {
        Object = o.Merge(datum);
        // Merging replaces the whole object, so every bound property is raised rather than
        // tracking which ones changed.
        OnAllPropertiesChanged();
      }
    }

    private bool _ShouldSync(ICmsData datum) {
      var o = Object;
      return o != null && o.IsCurrent && (o.Id.ChronicleId == datum.ChronicleId);
    }

    /// <summary>
    /// Requires a non-null Object; a lock by neither party shows the blank image.
    /// </summary>
    private BitmapImage _LockIcon {
      get {
        return
          Object.Lock == CmsLock.Self ? Images[@"indicator\i_locked_by_you_16"] :
            Object.Lock == CmsLock.Other ? Images[@"indicator\i_locked_by_another_16"] :
              Images.Blank;
      }
    }

    private BitmapImage _TypeIcon { get { return Images?.TypeIcon(Object); } }
  }
}
