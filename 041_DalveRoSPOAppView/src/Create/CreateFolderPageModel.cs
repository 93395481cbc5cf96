/*
 * View model for creating a folder. The first Initialize stores the package, create callback and
 * saved input. The second builds the list of folder and document-set content types with icons and
 * preselects one. It reads fInput, so it must run after the first. Creating writes the chosen
 * type's name back into the input, fills the package and calls the callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Create;

namespace DalveRo.SPO.App.View.Create
{
  [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
  internal sealed class CreateFolderPageModel : BindableBase, IPurgeable
  {
    private readonly IImages fImages;
    private CreateFolderPackage fPackage;
    private Action<CreateFolderPackage> fCreate;
    private CreateFolderInput fInput;

    private string fFolderPath;

    private readonly ObservableCollection<ContentTypeItem> fContentTypes = new ObservableCollection<ContentTypeItem>();
    private ContentTypeItem fSelectedType;

    public CreateFolderPageModel(IImages images, INls nls)
    {
      fImages     = images;
      
      Nls   = nls.Create("Create");
      ContentTypes = new ListCollectionViewEx(fContentTypes);
    }

    public void Purge()
    {
      this.Nullify();
    }

    public dynamic Nls { get; }

    public string Location => fPackage.ServerRelativeUrl;

    public string FolderPath
    {
      get => fFolderPath;
      set
      {
        if (SetProperty(ref fFolderPath, value))
        {
          OnPropertyChanged("FolderPath");
          OnPropertyChanged("CanCreate");
        }
      }
    }

    /// <summary>
    /// Setting FolderPath raises this property too, so the create button's state follows what the
    /// user types.
    /// </summary>
    public bool CanCreate => FolderPath.HasValue();

    public ICollectionView ContentTypes { get; }

    public ContentTypeItem SelectedType
    {
      get => fSelectedType;
      set
      {
        if (SetProperty(ref fSelectedType, value))
        {
          OnPropertyChanged("SelectedType");
        }
      }
    }

    public ICommand CreateCommand => new DelegateCommand(_Create);

    public ICommand CancelCommand { get; private set; }

    public void Initialize(Action<CreateFolderPackage> create, Action close, CreateFolderPackage pkg, CreateFolderInput input)
    {
      fCreate  = create;
      fPackage = pkg;
      fInput   = input;

      CancelCommand = new DelegateCommand(close);
    }

    public void Initialize(IEnumerable<IContentType> cts)
    {
      
      // Folder types are listed before document-set types, and each one gets the document-set
      // image or the app's folder asset.
      ContentTypeItem[] items = cts.Where(ct => ct.IsFolder).Concat(cts.Where(ct => ct.IsDocSet)).Select(ct =>
      {
        BitmapImage image = ct.IsDocSet ? fImages["docset"] : fImages.App[Assets.Folder];

        return new ContentTypeItem(ct, image);
      }).ToArray();

      fContentTypes.AddRange(items);

      // Prefers the type whose name matches the one saved in fInput. If none matches, it takes the
      // item named by the localized ctsFolder label, otherwise null. For example, a saved name no
      // longer on the list falls back to the folder type.
      fSelectedType = fContentTypes.FirstOrDefault(ct => ct.Name == fInput.ContentType) ?? fContentTypes.FirstOrDefault(item => item.Name == Nls.ctsFolder);
    }

    private void _Create()
    {
      // User data is saved first. If nothing is selected, the package's content type is null.
      _SaveUserData();

      fPackage.FolderPath  = fFolderPath;
      fPackage.ContentType = fSelectedType?.ContentType;

      fCreate(fPackage);
    }
    
    private void _SaveUserData()
    {
      // Only the name is kept, since that is what Initialize(cts) matches against next time.
      fInput.ContentType = SelectedType?.ContentType?.Name;
    }
  }
}
