/*
 * Drives the My Files screen. StartWith gets a connected session and publishes a fetch request,
 * and the fetched items are shown in the view. Checkin, revert and delete requests arrive through
 * the subscribed PubSub events. Checkin creates packages and runs a preview, then either starts
 * silently with the default settings or shows a checkin page whose choices come back as
 * CheckinReady. Finished operations refresh the list unless they report errors. Every later step
 * uses the stored Command and session, so StartWith must succeed first.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Log;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.MyFiles;
using DalveRo.SPO.Domain.Revert;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.App.Revert;

namespace DalveRo.SPO.App.MyFiles
{
    internal sealed class MyFilesSaga : Saga
    {
        ISettings fSettings;
        IMyFilesView fView;
        ICheckin fCheckin;
        CheckinHelper fCheckinHelper;
        IRevert fRevert;

        ISession fSession;
        /// <summary>
        /// This is a dynamic bundle, so members such as HasErrors are resolved at run time, and
        /// each use is cast to string before it reaches the view.
        /// </summary>
        dynamic fNls;

        public MyFilesSaga(IServices services, ISettings settings, IMyFilesView view, ICheckin checkin, CheckinHelper checkinHelper, IRevert revert, INls nls) : base(services)
        {
            fSettings = settings;
            fView = view;
            fCheckin = checkin;
            fCheckinHelper = checkinHelper;
            fRevert = revert;

            fNls = nls.CreateBundle("MyFiles", "Checkin", "Revert");
            // The checkin helper shares this same bundle.
            fCheckinHelper.Nls = fNls;

            _Subscribe();
        }

        protected override void _Dispose(bool disposing)
        {
            // Collaborators are purged before base disposal, and each purge is skipped if its
            // field is null.
            fView?.Purge();
            fCheckin?.Purge();
            fCheckinHelper?.Purge();
            fRevert?.Purge();
            base._Dispose(disposing);
        }

        public void StartWith(ViewMyFiles cmd)
        {
            var session = this._RequestSession(cmd.Session, cmd);
            // If the session is null or not connected, nothing is stored and no fetch is
            // published.
            if (session != null && session.IsConnected)
            {
                Command = cmd;
                fSession = session;
                _FetchMyFiles(cmd);
            }
        }

        void _Subscribe()
        {
            // CheckinDone and RevertDone have no overloads of their own, so they bind to the
            // OperationDone handler.
            PubSub.Subscribe<MessagePosted>(_Handle)
                .Subscribe<MyFilesFetched>(_Handle)
                .Subscribe<RequestCheckin>(_Handle)
                .Subscribe<CheckinPackagesReady>(_Handle)
                .Subscribe<CheckinReady>(_Handle)
                .Subscribe<CheckinDone>(_Handle)
                .Subscribe<RequestRevert>(_Handle)
                .Subscribe<RevertDone>(_Handle)
                .Subscribe<RequestDelete>(_Handle);
        }

        void _Handle(MyFilesFetched e)
        {
            fView.Initialize(fSession.Site, e.Items, _Close);
            fView.Display();
        }

        void _Handle(MessagePosted e)
        {
            fView.UpdateProgress(e.Message, e.Type);
        }

        void _Handle(OperationDone e)
        {
            // On errors the list is not refetched, and the view only shows the error state.
            if (e.HasErrors)
            {
                fView.UpdateState((string)fNls.HasErrors, null);
            }
            else
            {
                _FetchMyFiles(e);
            }
        }

        void _Handle(RequestCheckin e)
        {
            PubSub.Publish(new CreateCheckinPackages(e, e.Items));
        }

        void _Handle(CheckinPackagesReady e)
        {
            var pkgs = e.Packages;
            // The helper's preview can stop the checkin here, before any page or process starts.
            if (!fCheckinHelper.PreviewCheckin(pkgs, Command)) return;

            if (fSettings.CheckinSilentEnabled)
            {
                _StartSilentCheckin(pkgs);
            }
            else
            {
                _StartCheckin(pkgs);
            }
        }

        void _StartSilentCheckin(IEnumerable<CheckinPackage> pkgs)
        {
            // The silent path sets only the version mode and leaves the comment and lock choices
            // untouched.
            pkgs.ForEach(pkg => pkg.VersionMode = fSettings.CheckinVersionDefault);
            fCheckin.StartProcess(Command, pkgs, fSession);
            fView.UpdateProgress((string)fNls.StartCheckin, TextType.Hint);
        }

        void _StartCheckin(IEnumerable<CheckinPackage> pkgs)
        {
            var vmdl = fCheckinHelper.CreateViewData(pkgs, _GoBack, Command);
            fView.ShowCheckinPage(vmdl);
        }

        void _Handle(CheckinReady e)
        {
            // The choices from the checkin page are copied onto every package the helper releases,
            // and then the process starts.
            var pkgs = fCheckinHelper.ReleasePackages();
            pkgs.ForEach(pkg =>
            {
                pkg.VersionMode = e.VersionMode;
                pkg.Comment = e.Comment;
                pkg.RetainLock = e.RetainLock;
            });
            fCheckin.StartProcess(Command, pkgs, fSession);
        }

        void _Handle(RequestRevert e)
        {
            // The revert runs only from the confirm callback, and declining returns to the list.
            fView.ShowPrompt((string)fNls.RevertPrompt, () =>
            {
                _Revert(e);
            }, _GoBack);
        }

        void _Revert(RequestRevert e)
        {
            var pkgs = (from item in e.Items
                        select new RevertPackage(item.Object, item.FilePath)).ToArray();
            fRevert.StartProcess(e, pkgs, fSession);
        }

        void _Handle(RequestDelete e)
        {
            fView.ShowPrompt((string)fNls.DeletePrompt, () =>
            {
                _Delete(e);
            }, _GoBack);
        }

        void _Delete(RequestDelete e)
        {
            PubSub.Publish(new DeleteEditItems(e, e.Items));
            // The refetch is requested right after the delete is published, without waiting for
            // any completion event.
            _FetchMyFiles(e);
        }

        void _GoBack()
        {
            // The result of ReleasePackages is ignored here, and the view is reset before the list
            // page is shown again.
            fCheckinHelper.ReleasePackages();
            fView.ResetState();
            fView.ShowMyFilesPage();
        }

        void _Close()
        {
            fView?.Close();
        }

        void _FetchMyFiles(Message src)
        {
            PubSub.Publish(new FetchMyFiles(src, fSession));
        }
    }
}
