/*
 * Wraps the selection page in an output window that can switch between a progress view and the
 * browser. Initialize, Dispatch and ShowBrowserPage forward to the page; PurgeCore purges the page
 * before the base window.
 */
using System;
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.App.Select;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.App.View.Select
{
    internal sealed class SelectWindowModel : OutputWindowModel, ISelectView, IPurgeable
    {
        private SelectPageModel fSelectPage;

        public SelectWindowModel(SelectPageModel selectPage, OutputPageModel outputPage, ILauncher launcher) :
            base(outputPage, launcher)
        {
            fSelectPage = selectPage;
        }

        protected override void PurgeCore()
        {
            fSelectPage?.Purge();
            base.PurgeCore();
        }

        public void Initialize(object nls, SelectionMode mode, bool @readonly, Action<IEnumerable<CmsId>> select)
        {
            Nls = nls;
            // The window stores Nls for itself as well, then forwards all arguments to the page,
            // which configures its browser from them.
            fSelectPage.Initialize(nls, mode, @readonly, select);
        }

        public void Dispatch(object m) =>
            fSelectPage.Dispatch((dynamic)m);

        public void ShowProgressPage(string msg) =>
            UpdateProgress(msg);

        public void ShowBrowserPage()
        {
            // The page applies its browser state and refreshes its commands before it is made the
            // window's content.
            fSelectPage.Show();
            _ShowContent(fSelectPage);
        }
    }
}
