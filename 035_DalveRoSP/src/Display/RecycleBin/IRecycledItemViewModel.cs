/*
 * One recycled entry: a selectable row with icon, title, parent container URL, deletion date,
 * creator, id and container flag, plus a case-insensitive text match.
 */
using System;
using System.Windows.Media.Imaging;

namespace DalveRo.SP.Display.RecycleBin {

  internal interface IRecycledItemViewModel {
    bool IsSelected { get; set; }

    BitmapImage Icon { get; }

    string Title { get; }

    string ParentContainerUrl { get; }

    DateTime DeletedDate { get; }

    string CreatedBy { get; }

    Guid HeadId { get; }

    bool IsContainer { get; }

    bool ContainsIgnoreCase(string searchText);
  }
}
