/*
 * Wires the application's dependency container and routes commands published on the shared PubSub
 * to the sagas that carry them out. Wire registers core services and saga types on an Autofac
 * ContainerBuilder. Resolve then builds ImportScheme with its two paths from EnvData and
 * provisions Router and the other core services from a scope of the built container. Router
 * subscribes to its command types in its constructor. Each handler opens a child lifetime scope
 * named after the saga, resolves the saga there, runs it and disposes both; a few handlers then
 * publish the follow-up message the saga left in the command's PendingMessage.
 */
using System;
using Autofac;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Checkout;
using DalveRo.SPO.Domain.Clipboard;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Connector;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Export;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.Domain.MyFiles;
using DalveRo.SPO.Domain.Publish;
using DalveRo.SPO.Domain.RecycleBin;
using DalveRo.SPO.Domain.Rename;
using DalveRo.SPO.Domain.Retract;
using DalveRo.SPO.Domain.Revert;
using DalveRo.SPO.Domain.Scheme;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Domain.TaskSet;
using DalveRo.SPO.Domain.Upload;
using DalveRo.SPO.Domain.View;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.App.Connect;
using DalveRo.SPO.App.Create;
using DalveRo.SPO.App.Delete;
using DalveRo.SPO.App.Export;
using DalveRo.SPO.App.Fetch;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.App.Metadata;
using DalveRo.SPO.App.MyFiles;
using DalveRo.SPO.App.Organize;
using DalveRo.SPO.App.Publish;
using DalveRo.SPO.App.RecycleBin;
using DalveRo.SPO.App.Rename;
using DalveRo.SPO.App.Retract;
using DalveRo.SPO.App.Revert;
using DalveRo.SPO.App.Scheme;
using DalveRo.SPO.App.Search;
using DalveRo.SPO.App.Select;
using DalveRo.SPO.App.Settings;
using DalveRo.SPO.App.Upload;
using DalveRo.SPO.App.WorkSet;

namespace DalveRo.SPO.App
{
    /// <summary>
    /// Setup happens in two steps: Wire works on the ContainerBuilder before the container exists,
    /// and Resolve works on a lifetime scope of the built container.
    /// </summary>
    public static class Bootstrap
    {
        /// <summary>
        /// Router resolves each saga by type from a child scope of this container, so these
        /// InstallType entries are what those lookups find. Several sagas serve more than one
        /// command, so one entry here covers all of them. The env argument is not read in this
        /// method.
        /// </summary>
        public static void Wire(ContainerBuilder builder, EnvData env)
        {
            builder.RegisterSingleton<ImportScheme>()
                .RegisterSingleton<Router>()
                .RegisterSingleton<LogicGroup>()
                .RegisterSingleton<Selector>()
                .InstallType<ConnectSaga>()
                .InstallType<ClearWorkSetSaga>()
                .InstallType<Reporter>()
                .InstallType<ImportSaga>()
                .InstallType<SelectSaga>()
                .InstallType<FetchSaga>()
                .InstallType<CheckinSaga>()
                .InstallType<RevertSaga>()
                .InstallType<PublishSaga>()
                .InstallType<RetractSaga>()
                .InstallType<RenameSaga>()
                .InstallType<DeleteSaga>()
                .InstallType<OrganizeSaga>()
                .InstallType<RecycleBinSaga>()
                .InstallType<MyFilesSaga>()
                .InstallType<MetadataSaga>()
                .InstallType<CreateSaga>()
                .InstallType<ExportSaga>()
                .InstallType<UploadSaga>()
                .InstallType<SearchSaga>()
                .InstallType<WorkSetSaga>()
                .InstallType<SchemesSaga>()
                .InstallType<SettingsSaga>()
                .InstallType<CheckinHelper>();
        }
        
        /// <summary>
        /// Call this after the container is built from what Wire registered, since it resolves
        /// types registered there.
        /// </summary>
        public static void Resolve(ILifetimeScope scope, EnvData env)
        {
            // Autofac matches NamedParameter by constructor parameter name, so "xmlappPath" and
            // "importDir" must equal ImportScheme's constructor parameter names exactly. The
            // returned instance is not kept. This call runs before the Provision chain below,
            // which names ImportScheme again but passes no parameters.
            scope.Resolve<ImportScheme>(
                new NamedParameter("xmlappPath", env.CmsXmlAppPath),
                new NamedParameter("importDir",  env.CmsTransferDir)
            );
            // Router is provisioned first in this chain. Its constructor subscribes all its
            // handlers, so commands published after this point reach their sagas.
            scope.Provision<Router>()
                .Provision<LogicGroup>()
                .Provision<Selector>()
                .Provision<ImportScheme>();
        }
    }
    
    /// <summary>
    /// Owns the lifetime scope that every saga scope is opened from, and the services whose PubSub
    /// it listens on. Disposing it ends both.
    /// </summary>
    sealed class Router : IDisposable
    {
        /// <summary>
        /// Parent of the per-command child scopes. It is set to null on shutdown.
        /// </summary>
        ILifetimeScope  fScope;
        IServices       fServices;
        
        /// <summary>
        /// Subscribing inside the constructor means the handlers are live as soon as the container
        /// creates the router.
        /// </summary>
        public Router(ILifetimeScope scope, IServices services)
        {
            fScope    = scope;
            fServices = services;
            _Subscribe();
        }
        
        public void Dispose() => _Shutdown();
        
        /// <summary>
        /// Because of the null-conditional calls and the nulling, a second Dispose does nothing.
        /// The scope is disposed before the PubSub subscriptions are purged.
        /// </summary>
        void _Shutdown()
        {
            fScope?.Dispose();
            fScope = null;
            fServices?.PubSub?.Purge();
            fServices = null;
        }
        
        /// <summary>
        /// Each Subscribe&lt;T&gt; binds the _Handle overload whose parameter type is T. A command
        /// type that is not listed here is never routed, even if a saga has a StartWith for it.
        /// </summary>
        void _Subscribe() => PubSub
            .Subscribe<Domain.Connect.Connect>(_Handle)
            .Subscribe<RequestConnect>(_Handle)
            .Subscribe<SelectEntry>(_Handle)
            .Subscribe<SelectDocument>(_Handle)
            .Subscribe<SelectFolder>(_Handle)
            .Subscribe<ClearWorkSet>(_Handle)
            .Subscribe<DeleteEntries>(_Handle)
            .Subscribe<Domain.Import.Import>(_Handle)
            .Subscribe<FetchFiles>(_Handle)
            .Subscribe<FetchFileByUrl>(_Handle)
            .Subscribe<FetchFileById>(_Handle)
            .Subscribe<FetchStatusByUrl>(_Handle)
            .Subscribe<Checkout>(_Handle)
            .Subscribe<CheckoutById>(_Handle)
            .Subscribe<CheckoutByUrl>(_Handle)
            .Subscribe<Domain.Checkin.Checkin>(_Handle)
            .Subscribe<Domain.Revert.Revert>(_Handle)
            .Subscribe<Domain.Publish.Publish>(_Handle)
            .Subscribe<Domain.Retract.Retract>(_Handle)
            .Subscribe<Domain.Rename.Rename>(_Handle)
            .Subscribe<Domain.Delete.Delete>(_Handle)
            .Subscribe<CopyHere>(_Handle)
            .Subscribe<MoveHere>(_Handle)
            .Subscribe<ShowProperties>(_Handle)
            .Subscribe<CreateFile>(_Handle)
            .Subscribe<CreateFolder>(_Handle)
            .Subscribe<Domain.Export.Export>(_Handle)
            .Subscribe<Domain.Upload.Upload>(_Handle)
            .Subscribe<StartSearch>(_Handle)
            .Subscribe<RequestOpenWorkSet>(_Handle)
            .Subscribe<RequestSaveWorkSetAs>(_Handle)
            .Subscribe<RequestNewWorkSet>(_Handle)
            .Subscribe<ViewMyFiles>(_Handle)
            .Subscribe<ViewClipboard>(_Handle)
            .Subscribe<ViewRecycleBin>(_Handle)
            .Subscribe<ManageSchemes>(_Handle)
            .Subscribe<ConfigureSettings>(_Handle)
        ;
        
        /// <summary>
        /// Connect and RequestConnect both start ConnectSaga, each in its own new scope and saga
        /// instance.
        /// </summary>
        void _Handle(Domain.Connect.Connect cmd) => _Handle<Domain.Connect.Connect, ConnectSaga>(cmd);
        void _Handle(RequestConnect       cmd) => _Handle<RequestConnect,       ConnectSaga>(cmd);
        void _Handle(SelectEntry          cmd) => _Handle<SelectEntry,          SelectSaga>(cmd);
        void _Handle(SelectDocument       cmd) => _Handle<SelectDocument,       SelectSaga>(cmd);
        void _Handle(SelectFolder         cmd) => _Handle<SelectFolder,         SelectSaga>(cmd);
        void _Handle(ClearWorkSet         cmd) => _Handle<ClearWorkSet,         ClearWorkSetSaga>(cmd);
        /// <summary>
        /// DeleteEntries is routed to ClearWorkSetSaga. DeleteSaga handles only
        /// Domain.Delete.Delete.
        /// </summary>
        void _Handle(DeleteEntries        cmd) => _Handle<DeleteEntries,        ClearWorkSetSaga>(cmd);
        void _Handle(Domain.Import.Import cmd) => _Handle<Domain.Import.Import, ImportSaga>(cmd);
        /// <summary>
        /// FetchFiles shares FetchSaga with the by-URL, by-id, status and checkout commands.
        /// </summary>
        void _Handle(FetchFiles           cmd)
        {
            _Handle<FetchFiles, FetchSaga>(cmd);
            
            // PendingMessage is read only after the saga has run and its scope has been disposed,
            // so the follow-up is published as a fresh message. ViewDocs and EditDocs are
            // forwarded. A null value or any other type matches no case and is dropped.
            switch (cmd.PendingMessage)
            {
                case ViewDocs  pending: PubSub.Publish(pending); break;
                case EditDocs  pending: PubSub.Publish(pending); break;
            }
        }
        void _Handle(FetchFileByUrl       cmd) => _Handle<FetchFileByUrl,       FetchSaga>(cmd);
        void _Handle(FetchFileById        cmd) => _Handle<FetchFileById,        FetchSaga>(cmd);
        void _Handle(FetchStatusByUrl     cmd) => _Handle<FetchStatusByUrl,     FetchSaga>(cmd);
        /// <summary>
        /// Unlike FetchFiles, this handler forwards only EditDocs. A ViewDocs left in
        /// PendingMessage is not published.
        /// </summary>
        void _Handle(Checkout             cmd)
        {
            _Handle<Checkout, FetchSaga>(cmd);
            
            switch (cmd.PendingMessage)
            {
                case EditDocs  pending: PubSub.Publish(pending); break;
            }
        }
        void _Handle(CheckoutById         cmd) => _Handle<CheckoutById,         FetchSaga>(cmd);
        void _Handle(CheckoutByUrl        cmd) => _Handle<CheckoutByUrl,        FetchSaga>(cmd);
        void _Handle(Domain.Checkin.Checkin cmd) => _Handle<Domain.Checkin.Checkin, CheckinSaga>(cmd);
        void _Handle(Domain.Revert.Revert cmd) => _Handle<Domain.Revert.Revert, RevertSaga>(cmd);
        void _Handle(Domain.Publish.Publish cmd) => _Handle<Domain.Publish.Publish, PublishSaga>(cmd);
        void _Handle(Domain.Retract.Retract cmd) => _Handle<Domain.Retract.Retract, RetractSaga>(cmd);
        void _Handle(Domain.Rename.Rename cmd) => _Handle<Domain.Rename.Rename, RenameSaga>(cmd);
        void _Handle(Domain.Delete.Delete cmd) => _Handle<Domain.Delete.Delete, DeleteSaga>(cmd);
        void _Handle(CopyHere             cmd) => _Handle<CopyHere,             OrganizeSaga>(cmd);
        void _Handle(MoveHere             cmd) => _Handle<MoveHere,             OrganizeSaga>(cmd);
        void _Handle(ShowProperties       cmd) => _Handle<ShowProperties,       MetadataSaga>(cmd);
        /// <summary>
        /// CreateFile can leave an ExecuteAction to be published once creation is done.
        /// CreateFolder has no follow-up.
        /// </summary>
        void _Handle(CreateFile           cmd)
        {
            _Handle<CreateFile, CreateSaga>(cmd);
            
            switch (cmd.PendingMessage)
            {
                case ExecuteAction pending: PubSub.Publish(pending); break;
            }
        }
        void _Handle(CreateFolder         cmd) => _Handle<CreateFolder,         CreateSaga>(cmd);
        void _Handle(Domain.Export.Export cmd) => _Handle<Domain.Export.Export, ExportSaga>(cmd);
        void _Handle(Domain.Upload.Upload cmd) => _Handle<Domain.Upload.Upload, UploadSaga>(cmd);
        void _Handle(StartSearch          cmd)
        {
            _Handle<StartSearch, SearchSaga>(cmd);
            
            switch (cmd.PendingMessage)
            {
                // An invalid task publishes nothing. A valid one publishes ShowTaskman first, but
                // only when the search is not an exploring one, and then publishes the task
                // itself.
                case StartSearchTask  pending:
                {
                    if (pending.IsValid)
                    {
                        if (!cmd.Exploring)
                        {
                            PubSub.Publish(new ShowTaskman(cmd));
                        }
                        
                        PubSub.Publish(pending);
                    }
                    
                    break;
                }
            }
        }
        void _Handle(RequestOpenWorkSet   cmd) => _Handle<RequestOpenWorkSet,   WorkSetSaga>(cmd);
        void _Handle(RequestSaveWorkSetAs cmd) => _Handle<RequestSaveWorkSetAs, WorkSetSaga>(cmd);
        void _Handle(RequestNewWorkSet    cmd) => _Handle<RequestNewWorkSet,    WorkSetSaga>(cmd);
        void _Handle(ViewMyFiles          cmd) => _Handle<ViewMyFiles,          MyFilesSaga>(cmd);
        /// <summary>
        /// The clipboard view is served by OrganizeSaga, the same saga that runs CopyHere and
        /// MoveHere.
        /// </summary>
        void _Handle(ViewClipboard        cmd) => _Handle<ViewClipboard,        OrganizeSaga>(cmd);
        void _Handle(ViewRecycleBin       cmd) => _Handle<ViewRecycleBin,       RecycleBinSaga>(cmd);
        void _Handle(ManageSchemes        cmd) => _Handle<ManageSchemes,        SchemesSaga>(cmd);
        void _Handle(ConfigureSettings    cmd) => _Handle<ConfigureSettings,    SettingsSaga>(cmd);
        /// <summary>
        /// Both properties read through fServices, which _Shutdown sets to null.
        /// </summary>
        IPubSub PubSub => fServices.PubSub;
        IXLogger2 Logger => fServices.Logger;
        /// <summary>
        /// The child scope is named after the saga's type name, for example "FetchSaga" for every
        /// fetch and checkout command.
        /// </summary>
        void _Handle<TCommand, TSaga>(TCommand cmd) where TCommand : Message where TSaga : Saga =>
            _StartSaga(typeof(TSaga).Name, scope =>
            {
                // The cast to dynamic picks the StartWith overload at run time from the command's
                // actual type, so each saga needs an overload for every command routed to it. Any
                // failure, including a missing overload, is logged and never reaches the
                // publisher. The saga is disposed here, while its scope can still resolve what its
                // purges reach for; the scope's own disposal then finds it disposed.
                try { using (var saga = scope.Resolve<TSaga>()) saga.StartWith((dynamic)cmd); } catch (Exception eh) { Logger.Error(eh, ""); }
            });
        /// <summary>
        /// The using disposes the scope even if the action throws. In that case Memory.Collect is
        /// skipped, because the exception leaves the method first.
        /// </summary>
        void _StartSaga(string scopeName, Action<ILifetimeScope> action)
        {
            using (var scope = fScope.NewScope(scopeName))
            {
                action(scope);
            }
            
            // This runs only after the scope and everything resolved in it have been disposed.
            Memory.Collect();
        }
    }
}
