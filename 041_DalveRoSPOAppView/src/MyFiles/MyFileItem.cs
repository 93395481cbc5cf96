/*
 * Wraps one cache item and its icon as a bindable row for a file list. It exposes the cached
 * object's name and folder path, the file name taken from the cached file path, and a selection
 * flag whose setter raises change notification. Rows sort by name, then by folder path.
 */
using System;
using System.Windows.Media.Imaging;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.MyFiles;

namespace DalveRo.SPO.App.View.MyFiles
{
  sealed class MyFileItem : BindableBase, IComparable<MyFileItem>
  {
    #region Constructor(s)

    public MyFileItem(ICacheItem item, BitmapImage icon)
    {
      Item = item;
      Icon = icon;
    }

    #endregion
    #region Public Members

    public ICacheItem Item { get; }
    public ICmsObject Object => Item.Object;
    public BitmapImage Icon { get; }
    public string Name => Object.Name;
    public string ContainerPath => Object.FolderRelativeUrl;
    public string FilePath => Item.FilePath;
    public string FileName => System.IO.Path.GetFileName(Item.FilePath);

    #region Input Properties

    public bool IsSelected
    {
      get { return fSelected; }
      set
      {
        if (SetProperty(ref fSelected, value))
          OnPropertyChanged(nameof(IsSelected));
      }
    }

    #endregion

    #endregion
    #region Private Data Memebers

    bool fSelected;

    #endregion
    #region IComparable<MyFileItem>

    /// <summary>
    /// Name decides the order and ContainerPath only breaks ties. For example, "a.docx" in "/x"
    /// sorts before "a.docx" in "/y". A null other, Name or ContainerPath throws here.
    /// </summary>
    public int CompareTo(MyFileItem other)
    {
      var cmp = Name.CompareTo(other.Name);
      return cmp != 0 ? cmp : ContainerPath.CompareTo(other.ContainerPath);
    }

    #endregion
  }
}
