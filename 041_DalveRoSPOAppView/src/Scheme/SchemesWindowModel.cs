/*
 * Window model for scheme management, built on the output window base. It holds a list page for
 * cached schemes. InitializeListCache fills that page and makes it the content. InitializeOutput
 * passes a message and a cancel action to the base output initialization.
 */
using System;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.App.Scheme;
using DalveRo.SPO.Domain.Scheme;

namespace DalveRo.SPO.App.View.Scheme
{
    internal sealed class SchemesWindowModel : OutputWindowModel, ISchemesView
    {
        private ListSchemesPageModel fListCachePage;

        public SchemesWindowModel(INls nls, ListSchemesPageModel listCachePage, OutputPageModel outputPage, ILauncher launcher) :
            base(outputPage, launcher)
        {
            fListCachePage = listCachePage;
            Nls = nls.Create("Scheme");
        }

        #region Protected methods

        protected override void PurgeCore()
        {
            fListCachePage?.Purge();
            // The list page is purged before the base class purges the output side.
            base.PurgeCore();
        }

        #endregion

        #region ISchemesView members

        /// <summary>
        /// Hands the package and the actions to the list page and shows it.
        /// </summary>
        public void InitializeListCache(ManageSchemesPackage pkg, Action update, Action close)
        {
            fListCachePage.Initialize(pkg, update, close);
            // The page is shown only after it has the package and actions, so its Lists and
            // commands are already set.
            _ShowContent(fListCachePage);
        }

        public void InitializeOutput(string msg, Action cancel)
        {
            // Forwards to the base Initialize with the message and cancel action unchanged.
            Initialize(msg, cancel);
        }
        #endregion
    }
}
