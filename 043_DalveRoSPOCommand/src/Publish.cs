/*
 * Publishes a set of SharePoint packages in parallel, then reports the outcome once on the main
 * thread. StartProcess stores the message, session and comment, and each worker reads the comment.
 * Each package gets its own client context, in which its file is published and executed.
 * Successful packages add their chronicle id and file data to shared bags. A failing package is
 * reported, and its file data is still fetched. After all workers finish, _DonePublish checks
 * errors, broadcasts any collected data and then announces completion.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.SharePoint.Client;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.App.Publish;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Publish;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Command {
  internal sealed class Publish : OperationBase, IPublish {
    private dynamic fNls;
    private Message fMessage;
    private ISession fSession;
    private string fComment;
    /// <summary>
    /// Both bags are filled by parallel workers, so they use a concurrent collection rather than a
    /// plain list.
    /// </summary>
    private ConcurrentBag<string> fChronicleIds = new ConcurrentBag<string>();
    private ConcurrentBag<ICmsData> fDataMap = new ConcurrentBag<ICmsData>();

    public Publish(IOperationServices services) : base(services) {
      fNls = L10N.Create("Publish");
    }

    /// <summary>
    /// Fields are set before the parallel run starts because the workers read fComment and the
    /// completion step reads fMessage and fSession.
    /// </summary>
    public void StartProcess(Message src, IEnumerable<PublishPackage> pkgs, ISession session, string comment) {
      fMessage = src;
      fSession = session;
      fComment = comment;
      ParallelHelper
        .ContinueOnMainThread(
          Domain.Parallel.Execute(pkgs, session, (pkg, sess) => _Publish((PublishPackage)pkg, sess)),
          _DonePublish);
    }

    private void _Publish(PublishPackage pkg, ISession session) {
      try {
        using (ClientContext spCtx = SpService.CreateContext(session)) {
          File file = _CreateSPFile(pkg, spCtx);
          _Publish(pkg, spCtx, file);
        }
      } catch (System.Exception ex) {
        _Notify(ex);
        // The chronicle id is not recorded here, but fetched data still reaches fDataMap through
        // _CollectData.
        _FetchFileData(pkg, session, new System.Action<File>(_CollectData), fNls);
      }
    }

    private void _Publish(PublishPackage pkg, ClientContext spCtx, File file) {
      _Notify(string.Format(fNls.PublishObject, pkg.Name));
      // A null comment is sent as an empty string.
      file.Publish(fComment ?? string.Empty);
      // The id is added only if executing the publish does not throw.
      spCtx.LoadAndExecute(file);
      fChronicleIds.Add(pkg.ChronicleId);
      _CollectData(file);
    }

    private void _CollectData(File file) {
      ICmsData spData = _CreateData(file);
      fDataMap.Add(spData);
    }

    private void _DonePublish(Task t) {
      _CheckError(t);
      _UpdateObjects();
      _NotifyDone();
    }

    private void _UpdateObjects() {
      _Notify(string.Format(fNls.UpdateObjects));
      // ObjectsFetched goes out only when at least one package yielded data.
      if (!((IEnumerable<ICmsData>)fDataMap).IsEmpty())
        PubSub.Publish(new ObjectsFetched(fMessage, fDataMap.ToArray(), fSession.User));
    }

    private void _NotifyDone() => 
      PubSub.Publish(new PublishDone(fMessage, fChronicleIds) { Errors = _ReleaseErrors() });
  }
}
