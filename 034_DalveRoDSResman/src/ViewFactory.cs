/*
 * Creates views and view-models from the Autofac lifetime scope it receives, passing per-call
 * values as named constructor parameters. It also listens for ConnectorConfigured and keeps the
 * Resman UI configuration and object-list fields from it. These go to each FolderPageModel and
 * ObjectList it creates afterwards.
 */
using Autofac;
using System;
using System.Collections.Generic;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman
{
    /** ViewFactory
     *  Perform simple factory pattern
     * to create registered classes
     */
    internal sealed class ViewFactory : IDisposable
    {
// constructor/destructor
        public ViewFactory(ILifetimeScope scope)
        {
            fScope = scope;
            fPubSub = scope.Resolve<IPubSub>();
            _Subscribe();
        }
// public
        #region IDisposable
        public void Dispose()
        {
            // With the scope cleared, no factory member may be called after Dispose.
            fScope = null;
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
        }
        #endregion
        public Shell.StartPage StartPage
        {
            get { return fScope.Resolve<Shell.StartPage>(); }
        }
        public Docbase.FolderPageModel FolderPageModel(string name)
        {
            // NamedParameter matches the constructor parameter called "name"; SetUp then gets the
            // current UI configuration, which is null until ConnectorConfigured has arrived.
            Docbase.FolderPageModel folderPageModel = fScope.Resolve<Docbase.FolderPageModel>(new NamedParameter("name", name));
            folderPageModel.SetUp(fUIConfig);
            return folderPageModel;
        }
        public Shell.DocbasePage DocbasePage(string repoName)
        {
            return fScope.Resolve<Shell.DocbasePage>(new NamedParameter("repoName", repoName));
        }
        /// <summary>
        /// The default empty name is passed through unchanged; the fields argument stays null until
        /// ConnectorConfigured is handled.
        /// </summary>
        public Docbase.ObjectList ObjectList(string name = "")
        {
            return fScope.Resolve<Docbase.ObjectList>(new NamedParameter("name", name),
                new NamedParameter("fields", fObjectListFields));
        }
// private
        #region event handlers
        private void _Handle(ConnectorConfigured e)
        {
            // A later event overwrites both values; models created earlier are not updated here.
            fUIConfig = e.UIConfig.ResmanConfig;
            fObjectListFields = e.ResmanObjectListFields;
        }
        #endregion
        #region _Subscribe
        private void _Subscribe()
        {
            fPubSub.Subscribe<ConnectorConfigured>(_Handle);
        }
        #endregion
// attributes
        private ILifetimeScope fScope;
        private IPubSub fPubSub;
        private ResmanConfig fUIConfig;
        private IEnumerable<Field> fObjectListFields;
    }
}
