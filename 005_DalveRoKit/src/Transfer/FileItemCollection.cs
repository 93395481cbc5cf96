/*
 * Holds file items unique by Id; Release returns a copy and empties the collection.
 */
#region Using directives

using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

#endregion

namespace DalveRo.Kit.Transfer
{
  /// <summary>
  /// Represents collection of file-items.
  /// </summary>
  public sealed class FileItemCollection
  {
    #region Members

    private readonly IList<FileItem> fItems = new List<FileItem>();

    #endregion

    #region Public methods

    /// <summary>
    /// The first item with a given Id wins, and later ones are dropped; a null item is treated as
    /// having a null Id.
    /// </summary>
    public void Add(FileItem item)
    {
      if (!fItems.Any(fi => fi.Id == item?.Id))
        fItems.Add(item);
    }

    public void AddRange(IEnumerable<FileItem> items)
    {
      if (items != null)
        items.ForEach(Add);
    }

    public IEnumerable<FileItem> Release()
    {
      FileItem[] items = fItems.ToArray();
      fItems.Clear();

      return items;
    }

    #endregion
  }
}
