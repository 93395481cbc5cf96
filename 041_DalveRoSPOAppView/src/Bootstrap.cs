/*
 * Builds the application's Autofac registrations: Wire takes a ContainerBuilder and installs the
 * launcher, shared view models and, for each feature, its page models, window and window model.
 * Launcher later resolves a window from its lifetime scope by the type its TypeMapper picks for a
 * model, so any window the mapper can name must be installed here. Wire has to run before the
 * caller builds the container from this builder, because Autofac reads registrations only at build
 * time.
 */
using DalveRo.SPO.App.Settings;
using DalveRo.SPO.Domain;
using DalveRo.SPO.App.View.Settings;
using Autofac;
using DalveRo.SPO.Common;
using System.Windows;
using DalveRo.SPO.App.Search;
using DalveRo.SPO.App.View.Search;
using DalveRo.SPO.App.Upload;
using DalveRo.SPO.App.View.Upload;
using DalveRo.SPO.App.Create;
using DalveRo.SPO.App.View.Create;
using DalveRo.SPO.App.Export;
using DalveRo.SPO.App.View.Export;
using DalveRo.SPO.App.Metadata;
using DalveRo.SPO.App.View.Metadata;
using DalveRo.SPO.App.View.Scheme;
using DalveRo.SPO.App.Scheme;
using DalveRo.SPO.App.MyFiles;
using DalveRo.SPO.App.View.MyFiles;
using DalveRo.SPO.App.RecycleBin;
using DalveRo.SPO.App.View.RecycleBin;
using DalveRo.SPO.App.Organize;
using DalveRo.SPO.App.View.Organize;
using DalveRo.SPO.App.Delete;
using DalveRo.SPO.App.View.Clipboard;
using DalveRo.SPO.App.View.Delete;
using DalveRo.SPO.App.Rename;
using DalveRo.SPO.App.View.Rename;
using DalveRo.SPO.App.Retract;
using DalveRo.SPO.App.View.Retract;
using DalveRo.SPO.App.Publish;
using DalveRo.SPO.App.View.Publish;
using DalveRo.SPO.App.Revert;
using DalveRo.SPO.App.View.Revert;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.App.View.Checkin;
using DalveRo.SPO.App.Fetch;
using DalveRo.SPO.App.View.Fetch;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.App.View.Import;
using DalveRo.SPO.App.Select;
using DalveRo.SPO.App.View.Select;
using DalveRo.SPO.App.Connect;
using DalveRo.SPO.App.View.Connect;

namespace DalveRo.SPO.App.View
{
  /// <summary>
  /// Holds no state and has no member besides Wire, so startup code calls it without creating an
  /// instance.
  /// </summary>
  public static class Bootstrap
  {
    /// <summary>
    /// Changes the given builder in place and returns nothing; the registrations take effect only
    /// once the caller builds a container from this same builder.
    /// </summary>
    public static void Wire(ContainerBuilder builder, EnvData env)
    {
      // TypeMapper goes in first through RegisterSingleton, then Launcher under ILauncher. The
      // chain of constructor needs runs through these two: Launcher's constructor asks for a
      // TypeMapper, and OutputWindowModel's constructor asks for an ILauncher. Any window model
      // deriving from OutputWindowModel therefore resolves only with this line in place.
      builder.RegisterSingleton<TypeMapper>().InstallType<Launcher, ILauncher>();
      // Each call returns something that takes the next InstallType, which lets the list chain.
      // The first ten view models, ConnectViewModel through DragDropViewModel, have no window of
      // their own. After them, most features follow one order: page models, then the window, then
      // the window model paired with its I...View interface. For example, search installs
      // QueryInfoViewModel through ResultsPageModel, then SearchWindow, then SearchWindowModel
      // with ISearchView. SelectPageModel comes after its pair. Clipboard, Delete, Retract,
      // Publish, Revert, Fetch and ClearWorkSet list no page model. A new feature needs its window
      // class installed too, since Launcher resolves windows by type.
      builder.InstallType<ConnectViewModel>()
                  .InstallType<WorkSetViewModel>()
                  .InstallType<LinkingViewModel>()
                  .InstallType<CreateViewModel>()
                  .InstallType<CheckinViewModel>()
                  .InstallType<SearchViewModel>()
                  .InstallType<XmlAppViewModel>()
                  .InstallType<TransferViewModel>()
                  .InstallType<LoggingViewModel>()
                  .InstallType<DragDropViewModel>()
                  .InstallType<SettingsPageModel>()
                  .InstallType<SettingsWindow>()
                  .InstallType<SettingsWindowModel, ISettingsView>()
                  .InstallType<QueryInfoViewModel>()
                  .InstallType<QueryPlanViewModel>()
                  .InstallType<QueryPageModel>()
                  .InstallType<SourcePageModel>()
                  .InstallType<QueryFieldsPageModel>()
                  .InstallType<DisplayFieldsPageModel>()
                  .InstallType<ResultsPageModel>()
                  .InstallType<SearchWindow>()
                  .InstallType<SearchWindowModel, ISearchView>()
                  .InstallType<UploadPageModel>()
                  .InstallType<UploadWindow>()
                  .InstallType<UploadWindowModel, IUploadView>()
                  .InstallType<ExportPageModel>()
                  .InstallType<ExportWindow>()
                  .InstallType<ExportWindowModel, IExportView>()
                  .InstallType<CreateFilePageModel>()
                  .InstallType<TemplatesPageModel>()
                  .InstallType<TemplateGroupPageModel>()
                  .InstallType<CreateFileWindow>()
                  .InstallType<CreateFileWindowModel, ICreateFileView>()
                  .InstallType<CreateFolderPageModel>()
                  .InstallType<CreateFolderWindow>()
                  .InstallType<CreateFolderWindowModel, ICreateFolderView>()
                  .InstallType<ViewPageModel>()
                  .InstallType<FieldsPageModel>()
                  .InstallType<TermSetPageModel>()
                  .InstallType<EditHostPageModel>()
                  .InstallType<EditPageModel>()
                  .InstallType<MetadataWindow>()
                  .InstallType<MetadataWindowModel, IMetadataView>()
                  .InstallType<ListSchemesPageModel>()
                  .InstallType<SchemesWindow>()
                  .InstallType<SchemesWindowModel, ISchemesView>()
                  .InstallType<MyFilesPageModel>()
                  .InstallType<MyFilesWindow>()
                  .InstallType<MyFilesWindowModel, IMyFilesView>()
                  .InstallType<RecycleBinPageModel>()
                  .InstallType<RecycleBinWindow>()
                  .InstallType<RecycleBinWindowModel, IRecycleBinView>()
                  .InstallType<CopyPageModel>()
                  .InstallType<MovePageModel>()
                  .InstallType<OrganizeWindow>()
                  .InstallType<OrganizeWindowModel, IOrganizeView>()
                  .InstallType<ClipboardWindow>()
                  .InstallType<ClipboardWindowModel, IClipboardView>()
                  .InstallType<DeleteWindow>()
                  .InstallType<DeleteWindowModel, IDeleteView>()
                  .InstallType<RenamePageModel>()
                  .InstallType<RenameWindow>()
                  .InstallType<RenameWindowModel, IRenameView>()
                  .InstallType<RetractWindow>()
                  .InstallType<RetractWindowModel, IRetractView>()
                  .InstallType<PublishWindow>()
                  .InstallType<PublishWindowModel, IPublishView>()
                  .InstallType<RevertWindow>()
                  .InstallType<RevertWindowModel, IRevertView>()
                  .InstallType<CheckinPageModel>()
                  .InstallType<CheckinWindow>()
                  .InstallType<CheckinWindowModel, ICheckinView>()
                  .InstallType<FetchWindow>()
                  .InstallType<FetchWindowModel, IFetchView>()
                  .InstallType<ImportPageModel>()
                  .InstallType<ImportWindow>()
                  .InstallType<ImportWindowModel, IImportView>()
                  .InstallType<SelectWindow>()
                  .InstallType<SelectWindowModel, ISelectView>()
                  .InstallType<SelectPageModel>()
                  .InstallType<ClearWorkSetWindow>()
                  .InstallType<ClearWorkSetWindowModel, IClearWorkSetView>()
                  .InstallType<ConnectPageModel>()
                  .InstallType<ConnectWindow>()
                  .InstallType<ConnectWindowModel, IConnectView>()
                  ;
    }
  }
}
