/*
 * Wraps one recycled domain item for display. It exposes the item's fields read-only, together
 * with an icon and a selectable flag, and defines the order in which the list is sorted.
 */
namespace DalveRo.SPO.App.View.RecycleBin
{
   using System;
   using System.Windows.Media.Imaging;
   using DalveRo.Kit.Extensions;
   using DalveRo.Kit.Wpf.Mvvm;
   using DalveRo.SPO.Domain.Cms;
   using DalveRo.SPO.Domain.RecycleBin;

   internal sealed class RecycledItemModel : BindableBase, IComparable<RecycledItemModel>
   {
      private bool fIsSelected;

      public RecycledItemModel(IRecycledItem item, BitmapImage icon)
      {
         Item = item;
         Icon = icon;
      }

      public IRecycledItem Item { get; }
      public BitmapImage Icon { get; }

      public string Name => Item.Name;
      public DateTime DateDeleted => Item.DateDeleted;
      public string DeletedBy => Item.DeletedBy;
      public string CreatedBy => Item.CreatedBy;
      public string ContainerPath => Item.ContainerPath;
      public CmsType BaseType => Item.BaseType;

      public bool IsSelected
      {
         get { return fIsSelected; }
         set
         {
            if (SetProperty(ref fIsSelected, value, "IsSelected"))
            {
               OnPropertyChanged("IsSelected");
            }
         }
      }

      public void Toggle() => IsSelected = !IsSelected;

      /// <summary>
      /// Compares base type first, then name, then container path, using the default string
      /// comparison. Example: two files both named a.txt, one in /x and one in /y, tie on type and
      /// name, so the /x entry sorts first.
      /// </summary>
      public int CompareTo(RecycledItemModel other)
      {
         var diff = BaseType.CompareTo(other.BaseType);
         if (diff != 0)
         {
            return diff;
         }

         diff = Name.CompareTo(other.Name);
         return diff != 0 ? diff : ContainerPath.CompareTo(other.ContainerPath);
      }
   }
}
