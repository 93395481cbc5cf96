/*
 * Backs the rename page. The user edits only the base name, while the original extension is held
 * apart and appended back when renaming. Initialize must run before either command, because it
 * supplies the old name and both callbacks.
 */
namespace DalveRo.SPO.App.View.Rename
{
   using System;
   using System.IO;
   using System.Windows.Input;
   using DalveRo.Kit;
   using DalveRo.Kit.Extensions;
   using DalveRo.Kit.Wpf.Commands;
   using DalveRo.Kit.Wpf.Mvvm;

   internal sealed class RenamePageModel : BindableBase, IPurgeable
   {
      private string fOldName;
      private string fNewName;
      private Action<string> fRename;

      public void Purge()
      {
         Cancel = null;
         this.Nullify();
      }

      public object Nls { get; set; }

      public string NewName
      {
         get { return fNewName; }
         set
         {
            if (SetProperty(ref fNewName, value, "NewName"))
            {
               fNewName = value;
               OnPropertyChanged("NewName");
               OnPropertyChanged("HasNewName");
            }
         }
      }
      public bool HasNewName => fNewName.HasValue();

      public string FileExt { get; private set; }
      public bool HasFileExt => FileExt.HasValue();

      public ICommand RenameCommand => new DelegateCommand(_Rename);

      public ICommand CancelCommand => new DelegateCommand(() => Cancel());

      public Action Cancel { get; private set; }

      public void Initialize(string name, Action<string> rename, Action cancel)
      {
         fOldName = name;
         // Example: for "report.docx", NewName becomes "report" and FileExt becomes ".docx".
         NewName = Path.GetFileNameWithoutExtension(name);
         FileExt = Path.GetExtension(name);
         fRename = rename;
         Cancel = cancel;
      }

      private void _Rename()
      {
         // The preserved extension is reattached, so the user cannot change it through this page.
         var name = fNewName + FileExt;
         // When MatchIgnoreCase reports the rebuilt name equal to the old one, the rename callback
         // is skipped and Cancel runs instead.
         if (name.MatchIgnoreCase(fOldName))
         {
            Cancel();
            return;
         }

         fRename(name);
      }
   }
}
