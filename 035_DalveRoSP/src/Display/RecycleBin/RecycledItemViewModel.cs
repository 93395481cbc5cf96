using System;
using System.Windows.Media.Imaging;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Base;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Display.RecycleBin {

  /// <summary>Internal implementation of <see cref="IRecycledItemViewModel"/>.</summary>
  internal sealed class RecycledItemViewModel : NotificationObject, IRecycledItemViewModel {

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="RecycledItemViewModel"/> class.</summary>
    /// <param name="item">The item to use as the seed value.</param>
    public RecycledItemViewModel(ISpRecycledItem item, IImageService imageService) {
      fValue = item;
      // The icon is chosen once at construction; the wrapped item's IsContainer is read only here
      // for this purpose.
      Icon = fValue.IsContainer ? imageService[ImageKey.Container] : imageService[ImageKey.Document];
    }

    #endregion Constructors

    #region IRecycledItemViewModel Implementation

    #region Properties

    /// <summary>Gets or sets a value indicating whether the underlying value has been selected.</summary>
    /// <value><see langword="true"/> if selected; otherwise, <see langword="false"/>.</value>
    public bool IsSelected {
      get { return fIsSelected; }
      set { SetValue(ref fIsSelected, value, () => IsSelected); }
    }

    /// <summary>Gets or sets a value that indicates the preferred display icon.</summary>
    /// <value>The display icon.</value>
    public BitmapImage Icon { get; private set; }

    /// <summary>Gets the user-friendly title applied to the recycled item.</summary>
    /// <value>The item title.</value>
    public string Title { get { return fValue.Title; } }

    /// <summary>Gets the location the item would have been restored to.</summary>
    /// <value>The item's location.</value>
    public string ParentContainerUrl { get { return fValue.ParentContainerUrl; } }

    /// <summary>Gets a value that indicates when the item was deleted.</summary>
    /// <value>The deletion time.</value>
    public DateTime DeletedDate { get { return fValue.DeletedDate; } }

    /// <summary>Gets the deleting user.</summary>
    /// <value>The login name.</value>
    public string CreatedBy { get { return fValue.CreatedBy; } }

    /// <summary>Gets the GUID of the item's head.</summary>
    /// <value>The head ID.</value>
    public Guid HeadId { get { return fValue.HeadId; } }

    /// <summary>Gets a value indicating whether this instance is container.</summary>
    /// <value><see langword="true"/> if this instance is container; otherwise, <see langword="false"/>.</value>
    public bool IsContainer { get { return fValue.IsContainer; } }

    #endregion Properties

    #region Methods

    /// <summary>Determines if this item contains the specified text by comparing performed with case insensitivity.</summary>
    /// <param name="searchText">The text to compare.</param>
    /// <returns><see langword="true"/> if it contains the text; otherwise, <see langword="false"/>.</returns>
    public bool ContainsIgnoreCase(string searchText) {
      // Any one field matching is enough. DeletedDate is formatted with the current culture, so
      // date searches match the locale's date format.
      return Title.ContainsIgnoreCase(searchText)
        || ParentContainerUrl.ContainsIgnoreCase(searchText)
        || DeletedDate.ToString().ContainsIgnoreCase(searchText)
        || CreatedBy.ContainsIgnoreCase(searchText);
    }

    #endregion Methods

    #endregion IRecycledItemViewModel Implementation

    #region Constructs

    private readonly ISpRecycledItem fValue;
    private bool fIsSelected;

    #endregion Constructs
  }
} // End of namespace.
