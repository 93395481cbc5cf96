using System.Collections.Generic;
using DalveRo.Library.Model;

namespace DalveRo.SP.Display.RecycleBin {

  /// <summary>Event raised to request sorts of the recycle bin data displayed.</summary>
  internal sealed class SortRecycleBinRequestedEvent {

    #region Constructors

    /// <summary>Initializes a new instance of the <see cref="SortRecycleBinRequestedEvent"/> class.</summary>
    /// <param name="sortInfo">The sorting information to apply.</param>
    public SortRecycleBinRequestedEvent(IEnumerable<IOrderInfo> sortInfo) {
      // The sequence is kept as given, not copied; enumerating it later reflects whatever the
      // source holds then.
      SortInfo = sortInfo;
    }

    #endregion Constructors

    #region Properties

    /// <summary>Gets the sorting information to apply.</summary>
    /// <value>The sorting information.</value>
    public IEnumerable<IOrderInfo> SortInfo { get; private set; }

    #endregion Properties
  }
} // End of namespace.
