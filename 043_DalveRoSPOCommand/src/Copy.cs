/*
 * Copies SharePoint files and folders into a target container and reports the results as one
 * CopyDone message. StartProcess stores the message, session, site, overwrite flag and first
 * package's container in fields, runs _Copy for each package through Parallel.Execute, and
 * publishes when the task continues on the main thread. Each copy picks a target URL, timestamping
 * the name when it is taken. Folders go through MoveCopyUtil, files through CopyTo within one web
 * or an upload across webs. The new item's data is added to two concurrent bags, and an exception
 * in one package goes to _Notify without stopping the others.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.SPO.App.Organize;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.SharePoint;
using Microsoft.SharePoint.Client;
using StringExtensions = DalveRo.Kit.Extensions.StringExtensions;
using FileExtensions = DalveRo.Kit.Extensions.FileExtensions;
using Parallel = DalveRo.SPO.Domain.Parallel;

namespace DalveRo.SPO.Command
{
    internal sealed class Copy : OperationBase, ICopy, IPurgeable
    {
        private readonly dynamic fNls;

        /// <summary>
        /// Concurrent bags are needed because _Copy runs for several packages in parallel and each
        /// one appends here through _CollectData; insertion order is not kept.
        /// </summary>
        private readonly ConcurrentBag<string> fChronicleIds = new ConcurrentBag<string>();
        private readonly ConcurrentBag<ICmsData> fDataMap = new ConcurrentBag<ICmsData>();

        private Message fMessage;
        private ISession fSession;
        private CmsSite fSite;
        /// <summary>
        /// Holds only the first package's container; it opens the web in _CopyFolder and is the
        /// container named in the done message.
        /// </summary>
        private ICmsObject fContainer;
        private bool fOverwrite;

        public Copy(IOperationServices services) : base(services)
        {
            fNls = L10N.Create("Organize");
        }

        #region Interface

        public void StartProcess(Message src, IEnumerable<CopyPackage> pkgs, ISession session, CopyInput input)
        {
            fMessage = src;
            fSession = session;
            fSite = session.Site;
            fOverwrite = input.OverwriteEnabled;
            // An empty pkgs makes First throw before any copying starts.
            fContainer = pkgs.First().Container;
            _Notify(string.Format(fNls.CopyTo, pkgs.First().Container.FolderRelativeUrl));
            var task = Parallel.Execute(pkgs, session, (pkg, sess) => _Copy((CopyPackage)pkg, sess));
            // _DoneCopy runs once, after every package's _Copy has finished.
            task.ContinueOnMainThread(_DoneCopy);
        }

        #endregion

        #region Action

        private void _Copy(CopyPackage pkg, ISession session)
        {
            var obj = pkg.Object;
            var container = pkg.Container;
            // The target name is the package's NewName when it has a value, otherwise the source's
            // FileLeafRef field.
            var name = StringExtensions.HasValue(pkg.NewName) ? pkg.NewName : obj["FileLeafRef"];
            var newRelUrl = container.FolderRelativeUrl + "/" + name;
            // Decides whether a file is copied with CopyTo in the same web or downloaded and
            // re-uploaded into another web.
            var sameWeb = StringExtensions.MatchUrl(container.WebRelativeUrl, obj.WebRelativeUrl);
            _Notify(string.Format(fNls.Copy, obj.ServerRelativeUrl));
            try
            {
                using (var ctx = SpService.CreateContext(session))
                {
                    // 동일 웹에서 Overwrite가 체크되지 않은 상태에서 대상 파일과 이름이 동일한 경우
                    // 업로드시와 마찬가지로 파일명 끝에 타임스탬프를 붙인다
                    if (!fOverwrite || !sameWeb || obj.IsContainer)
                    {
                        var isValid = _CheckUniqueness(obj, container, ctx, newRelUrl);
                        if (!isValid)
                        {
                            newRelUrl = container.FolderRelativeUrl + "/" + StringExtensions.TimestampfyFileName(name);
                        }
                    }

                    if (obj.IsContainer)
                    {
                        ctx.ExecuteQuery();
                        // A folder is copied only when the context is not 2013; otherwise nothing
                        // is copied or collected for it.
                        if (!ctx.Is2013())
                        {
                            _CopyFolder(obj.ServerRelativeUrl, newRelUrl, ctx);
                        }
                    }
                    else
                    {
                        _CopyFile(obj, newRelUrl, sameWeb, container, ctx);
                    }
                }
            }
            catch (Exception ex)
            {
                _Notify(ex);
            }
        }

        /// <summary>
        /// Returns true when newRelUrl is free in the container's web.
        /// </summary>
        private bool _CheckUniqueness(ICmsObject obj, ICmsObject container, ClientContext spCtx, string newRelUrl)
        {
            var web = spCtx.Site.OpenWeb(container.WebRelativeUrl);
            if (obj.IsContainer)
            {
                // Loading a folder that does not exist throws, so any exception here counts as the
                // path being free.
                try
                {
                    var sub = web.GetFolderByServerRelativeUrl(newRelUrl);
                    spCtx.Load(sub, f => f.Name);
                    spCtx.ExecuteQuery();
                    return false;
                }
                catch
                {
                    return true;
                }
            }
            else
            {
                var nFile = web.GetFileByServerRelativeUrl(newRelUrl);
                spCtx.Load(nFile, f => f.Exists);
                spCtx.ExecuteQuery();
                // For files the Exists flag is used, so a missing target returns true without
                // throwing.
                return nFile.Exists == false;
            }
        }

        private void _CopyFile(ICmsObject obj, string newRelUrl, bool sameWeb, ICmsObject container, ClientContext spCtx)
        {
            var title = obj["Title"];
            var file = _CreateSPFile(obj, spCtx);
            if (sameWeb)
            {
                _Copy(newRelUrl, spCtx, file, title);
            }
            else
            {
                _Copy(newRelUrl, spCtx, file, title, container);
            }
        }

        private void _CopyFolder(string srcRelUrl, string newRelUrl, ClientContext spCtx)
        {
            // KeepBoth lets the server keep an existing folder alongside the copy, and the copy
            // gets the current author and creation time.
            var option = new MoveCopyOptions
            {
                KeepBoth = true,
                ResetAuthorAndCreatedOnCopy = true,
                ShouldBypassSharedLocks = true
            };

            // MoveCopyUtil takes absolute URLs, so both server-relative paths go through
            // fSite.ToUrl.
            var srcFolderPath = fSite.ToUrl(srcRelUrl);
            var targetFolder = fSite.ToUrl(newRelUrl);
            MoveCopyUtil.CopyFolder(spCtx, srcFolderPath, targetFolder, option);
            spCtx.ExecuteQuery();

            // The copied folder is fetched again from the first package's web so its data can be
            // collected.
            var web = spCtx.Site.OpenWeb(fContainer.WebRelativeUrl);
            var newFolder = web.GetFolderByServerRelativeUrl(newRelUrl);
            _CollectData(newFolder, spCtx);
        }

        /// <summary>
        /// Same-web file copy; fOverwrite is passed through, so with overwrite off an existing
        /// target is not replaced by CopyTo.
        /// </summary>
        private void _Copy(string newRelUrl, ClientContext spCtx, File file, string title)
        {
            var newUrl = fSite.ToUrl(newRelUrl);
            file.CopyTo(newUrl, fOverwrite);
            // A fresh File object for the target is built from newRelUrl alone, because the source
            // object no longer describes the copy.
            var newFile = _CreateSPFile(null, newRelUrl, spCtx);
            _CollectData(newFile, title, spCtx);
        }

        // 참고:
        // 다른 웹간의 복사는 SPO와 On-Premises 서버에 따라 다르게 수행된다
        // SPO에서는 성공, On-Premises 서버에서는 404 오류 리턴(서버는 2013, 클라이언트는 Visual Studio 2015로 테스트)
        // 웹간 복사는 SP 클라이언트에서 지원하지 않는 듯 하여 파일 복사 방식으로 이동 처리함
        private void _Copy(string newRelUrl, ClientContext spCtx, File file, string title, ICmsObject container)
        {
            spCtx.LoadAndExecute(file);
            var newInfo = new FileCreationInformation
            {
                Url = newRelUrl
            };

            // The whole source file is read into memory as the upload content.
            using (var fInfo = File.OpenBinaryDirect(spCtx, file.ServerRelativeUrl))
            {
                newInfo.Content = FileExtensions.ReadAll(fInfo.Stream);
            }

            var web = spCtx.Site.OpenWeb(container.WebRelativeUrl);
            var folder = web.GetFolderByServerRelativeUrl(container.FolderRelativeUrl);
            // The upload is queued on the target folder and sent by folder.LoadAndExecute before
            // the new file is looked up by URL.
            folder.Files.Add(newInfo);
            folder.LoadAndExecute(spCtx);
            var newFile = web.GetFileByServerRelativeUrl(newRelUrl);
            _CollectData(newFile, title, spCtx);
        }

        #endregion

        #region Collection

        private void _CollectData(Folder newFolder, ClientContext spCtx)
        {
            // Load and execute는 필수
            newFolder.LoadAndExecute(spCtx);

            var data = _CreateData(newFolder);
            _CollectData(data);
        }

        private void _CollectData(File newFile, string title, ClientContext spCtx)
        {
            // Load and execute는 필수
            newFile.LoadAndExecute(spCtx);
            // Title and check-in state are fixed before the data snapshot is taken, so the
            // collected data reflects them.
            _UpdateAndCheckin(newFile, title, spCtx);

            var data = _CreateData(newFile);
            _CollectData(data);
        }

        /// <summary>
        /// A file left checked out by the copy gets its title set and a major check-in. Otherwise,
        /// when a title exists, the file is checked out, retitled and checked in with
        /// OverwriteCheckIn so no extra version is added.
        /// </summary>
        private void _UpdateAndCheckin(File newFile, string title, ClientContext spCtx)
        {
            try
            {
                // https://msdn.microsoft.com/EN-US/library/office/ee558266.aspx#bk_CoRe
                if (newFile.CheckOutType != CheckOutType.None)
                {
                    // CvG: S02_UI_690
                    // (참고) Overwrite가 체크되지 않고 복사 대상에 동일명 파일이 존재할 경우 자동으로 이전
                    //        파일의 체크 상태를 복제하게 되며, 처리 결과적으로 대상 버전에 맞지 않는 체크상태(즉, 최신 버전이면서
                    //        체크인 상태)의 파일을 대상 경로에 작성하게 된다.
                    //        업로드와 동일하게 번역 격리 방식으로 처리해야 하는데 기존 파일과 이름이 달라서 격리 방식을 적용할 수 없다
                    //        업로드에서는 디렉토리 참조 정보를 사용했으나 다중 추가 명령에서는 참조 정보가 없으므로
                    //        나름의 단순한 방식인 체크인 후 체크아웃하고, 다시 체크인하는 방식으로 해결한다(2017-08-18)
                    if (StringExtensions.HasValue(title))
                    {
                        newFile.ListItemAllFields["Title"] = title;
                        newFile.ListItemAllFields.Update();
                    }

                    _Notify(string.Format(fNls.Checkin, newFile.ServerRelativeUrl));
                    newFile.CheckIn(string.Empty, CheckinType.MajorCheckIn);
                    spCtx.LoadAndExecute(newFile);
                }
                else if (StringExtensions.HasValue(title))
                {
                    _Notify(string.Format(fNls.Checkout, newFile.ServerRelativeUrl));
                    newFile.CheckOut();
                    newFile.ListItemAllFields["Title"] = title;
                    newFile.ListItemAllFields.Update();
                    spCtx.LoadAndExecute(newFile);
                    _Notify(string.Format(fNls.Checkin, newFile.ServerRelativeUrl));
                    newFile.CheckIn(string.Empty, CheckinType.OverwriteCheckIn);
                    spCtx.LoadAndExecute(newFile);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the file is still collected and reported as copied.
                _Log(ex);
            }
        }

        /// <summary>
        /// Both bags grow together, one UniqueId per data entry.
        /// </summary>
        private void _CollectData(ICmsData data)
        {
            fChronicleIds.Add(data.UniqueId);
            fDataMap.Add(data);
        }

        #endregion

        #region Done

        private void _DoneCopy(Task t)
        {
            // _CheckError runs first so errors from the parallel task are recorded before
            // _ReleaseErrors hands them to the done message.
            _CheckError(t);
            _NotifyDone();
        }

        private void _NotifyDone()
        {
            var pub = this.PubSub;
            // fDataMap is copied to an array here, while fChronicleIds is passed as the bag
            // itself.
            var done = new CopyDone(fMessage, fChronicleIds, fDataMap.ToArray())
            {
                Errors = _ReleaseErrors(),
                User = fSession.User,
                Container = fContainer
            };
            pub.Publish(done);
        }

        #endregion
    }
}
