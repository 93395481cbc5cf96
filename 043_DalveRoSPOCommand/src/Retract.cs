/*
 * Unpublishes a batch of SharePoint files and then publishes the outcome. StartProcess stores the
 * message, session and comment, then runs _Retract for each package. Each package either
 * unpublishes its file or, on failure, reports the error and fetches the file's data instead.
 * Concurrent bags gather chronicle ids and file data from these callbacks. Once all packages
 * finish, _DoneRetract publishes the collected data and a RetractDone message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.App;
using DalveRo.SPO.App.Retract;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Retract;
using DalveRo.SPO.SharePoint;
using Isolate = System.Collections.Concurrent.ConcurrentBag<string>;
using FileMap = System.Collections.Concurrent.ConcurrentBag<DalveRo.SPO.Domain.Cms.ICmsData>;

namespace DalveRo.SPO.Command
{
    internal sealed class Retract : OperationBase, IRetract, IPurgeable
    {
        dynamic fNls;
        Message fMessage;
        ISession fSession;
        string fComment;
        Isolate fChronicleIds = new Isolate();
        FileMap fDataMap = new FileMap();

        public Retract(IOperationServices services) : base (services)
        {
            fNls = L10N.Create(nameof(Retract));
        }

        public void StartProcess(
            Message src, IEnumerable<RetractPackage> pkgs, ISession session, string comment)
        {
            fMessage = src;
            fSession = session;
            // A null comment becomes an empty string before it is passed to UnPublish.
            fComment = comment ?? string.Empty;
            // _DoneRetract runs on the main thread only after every package callback has finished.
            pkgs.Execute(session, (pkg, sess) => _Retract((RetractPackage)pkg, sess)).
                ContinueOnMainThread(_DoneRetract);
        }

        void _Retract(RetractPackage pkg, ISession session)
        {
            try
            {
                using (var spCtx = SpService.CreateContext(session))
                {
                    var file = _CreateSPFile(pkg, spCtx);
                    _Retract(pkg, spCtx, file);
                }
            }
            catch (System.Exception e) 
            { 
                // On failure the file's current data is still fetched and collected, but its
                // chronicle id is not recorded.
                _Notify(e, null);
                _FetchFileData(pkg, session, new System.Action<File>(_CollectData), fNls); 
            }
        }

        void _Retract(RetractPackage pkg, ClientContext spCtx, File file)
        {
            @_Notify(string.Format(fNls.RetractObject, pkg.Name));

            file.UnPublish(fComment);
            // UnPublish is only queued until LoadAndExecute sends it, which also loads the file
            // before _CollectData reads it.
            file.LoadAndExecute(spCtx);

            // Ids are added only after the unpublish call succeeds.
            fChronicleIds.Add(pkg.ChronicleId);
            _CollectData(file);
        }

        // used by _Retract and _FetchFileData
        void _CollectData(File @file)
        {
            var data = _CreateData(file);
            fDataMap.Add(data);
        }

        void _DoneRetract(Task t)
        {
            _CheckError(t);

            _UpdateObjects();

            _NotifyDone();
        }

        void _UpdateObjects()
        {
            @_Notify(string.Format(fNls.UpdateObjects));

            // ObjectsFetched is skipped when no file data was collected.
            if (!fDataMap.IsEmpty())
                PubSub.Publish(
                    new ObjectsFetched(fMessage, fDataMap.ToArray(), fSession.User));
        }

        void _NotifyDone()
        {
            // RetractDone lists only successfully retracted ids and carries the errors gathered
            // during the run.
            PubSub.Publish(
                new RetractDone(fMessage, fChronicleIds) {
                    Errors = _ReleaseErrors()
                });
        }
    }
}
