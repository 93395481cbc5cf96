/*
 * Serves as the window model that switches its Content among a My Files page, a check-in page, a
 * prompt page and an output page. The constructor creates one "MyFiles" Nls object and gives the
 * same object to the My Files, prompt and output pages, so later writes through Nls, such as the
 * site label and the Cancel caption, land on the object those pages hold. Progress messages switch
 * the window to the output page and append there. UpdateState and ResetState flip the output page
 * between a finished state with a Close caption and close action and a cleared state with a Cancel
 * caption. Display shows the window through the launcher once, and PurgeCore purges every page and
 * the launcher.
 */
using System;
using System.Collections.Generic;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.App.MyFiles;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.MyFiles;
using DalveRo.SPO.App.View.Checkin;
using DalveRo.Kit;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.App.View.MyFiles
{
    /// <summary>
    /// 管理My Files窗口内容的切换。
    /// 管理ProgressPage的消息。
    /// </summary>
    internal sealed class MyFilesWindowModel : WindowModelBase, IMyFilesView
    {
        private readonly MyFilesPageModel fMyFilesPage;
        private readonly CheckinPageModel fCheckinPage;
        private readonly PromptPageModel fPromptPage;
        private readonly OutputPageModel fOutputPage;
        private readonly ILauncher fLauncher;

        private Action fClose;
        private Boolean fDisplayed;

        public MyFilesWindowModel(INls nls, MyFilesPageModel myfilesPage, CheckinPageModel checkinPage, PromptPageModel promptPage, OutputPageModel outputPage, ILauncher launcher)
        {
            dynamic nsl = nls.Create("MyFiles");
            fMyFilesPage = myfilesPage;
            fCheckinPage = checkinPage;
            fPromptPage = promptPage;
            fOutputPage = outputPage;
            fLauncher = launcher;

            Nls = nsl;
            fMyFilesPage.Nls = Nls;
            fPromptPage.Nls = Nls;

            fOutputPage.Initialize(Nls);
        }
        #region 操作
        /// <summary>
        /// 下面属性和方法必须由UI线程调用。
        /// 
        /// 初始化窗口。用于首次打开。
        /// </summary>
        /// <param name="site">CMS服务器信息。</param>
        /// <param name="items">CMS文件列表。</param>
        public void Initialize(CmsSite site, IEnumerable<ICacheItem> items, Action close)
        {
            // The close action is kept and also handed to the My Files page's Initialize along
            // with the items.
            fClose = close;
            Nls.lblSite = site.SiteUrl;
            fMyFilesPage.Initialize(items, fClose);
            _ShowContent(fMyFilesPage);
        }
        /// <summary>
        /// 显示check-in入口页。
        /// 准备用户输入。
        /// 调用方调用(InSyncContext)。
        /// </summary>
        /// <param name="vwData"></param>
        public void ShowCheckinPage(CheckinViewData vwData)
        {
            fCheckinPage.Initialize(vwData);
            _ShowContent(fCheckinPage);
        }
        /// <summary>
        /// 显示提示信息页。
        /// 准备用户输入。
        /// </summary>
        /// <param name="prompt"></param>
        /// <param name="action"></param>
        /// <param name="cancel"></param>
        public void ShowPrompt(string prompt, Action action, Action cancel)
        {
            fPromptPage.Message = prompt;
            fPromptPage.Do = action;
            fPromptPage.Cancel = cancel;
            // Makes cancel the default choice; the cancel action stored here also becomes
            // UpdateState's close action when it is given none.
            fPromptPage.IsCancelDefault = true;
            fPromptPage.Initialize();
            _ShowContent(fPromptPage);
        }
        /// <summary>
        /// 启动入口页。
        /// </summary>
        public void ShowMyFilesPage()
        {
            // Switches first and then re-runs the page's parameterless Initialize, so a page that
            // is already showing is reinitialized without a Content change being raised.
            _ShowContent(fMyFilesPage);
            fMyFilesPage.Initialize();
        }
        /// <summary>
        /// 清除输出页面的状态。
        /// </summary>
        public void ResetState()
        {
            if (fOutputPage != null)
            {
                // Restores the Cancel caption and clears the output page's state and close action,
                // undoing what UpdateState set.
                Nls.Cancel = Nls.btnCancel;
                fOutputPage.State = string.Empty;
                fOutputPage.SetClose(null);
            }
        }
        #endregion

        #region 接口: IWindowModel
        public dynamic Nls { get; private set; }

        public object Content { get; private set; }
        #endregion

        #region 接口: IXUIView
        public void Display()
        {
            // fDisplayed is never cleared in this class, so launcher.Show runs at most once per
            // instance and later calls do nothing.
            if (!fDisplayed)
            {
                fDisplayed = true;
                fLauncher.Show(this);
            }
        }
        #endregion

        #region 接口: IMessageView
        /// <summary>
        /// 显示消息页。
        /// 处理功能的主UI流的重要信息。
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="type"></param>
        public void UpdateProgress(string msg, TextType type = TextType.None)
        {
            // Any progress message switches the window to the output page first, replacing
            // whatever page was showing.
            _ShowProgress();
            fOutputPage.Add(msg, type);
        }
        /// <summary>
        /// 只更新消息页面的状态。
        /// 除了在异常时，调用方应避免直接改变PageModel状态。
        /// </summary>
        /// <param name="state">不能为空</param>
        /// <param name="close"></param>
        public void UpdateState(String state, Action close = null)
        {
            if (fOutputPage != null)
            {
                // Once a final state is shown, the button reads Close and closes through the
                // close argument, or the prompt page's cancel action when none is given.
                Nls.Cancel = Nls.btnClose;
                fOutputPage.State = state;
                fOutputPage.SetClose(close ?? fPromptPage.Cancel);
            }
        }
        #endregion
        #region 实现
        /// <summary>
        /// 只更新容器的内容部分。
        /// </summary>
        /// <param name="page"></param>
        private void _ShowContent(BindableBase page)
        {
            // Raises the Content change only when the page differs, so showing the current page
            // again sends no notification.
            if (Content != page)
            {
                Content = page;
                OnPropertyChanged(() => Content);
            }
        }

        private void _ShowProgress()
        {
            _ShowContent(fOutputPage);
        }
        #endregion

        #region 释放
        protected override void PurgeCore()
        {
            fMyFilesPage?.Purge();
            fCheckinPage?.Purge();
            fPromptPage?.Purge();
            fOutputPage?.Purge();
            fLauncher?.Purge();

            // Nls and Content are dropped after the pages and launcher are purged, and the base
            // class purge runs last.
            Nls = null;

            Content = null;

            base.PurgeCore();
        }
        #endregion
    }
}
