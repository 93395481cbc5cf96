/*
 * Exposes the runner to COM hosts and turns each call into work on the container and pub/sub built
 * during Initialize. Initialize must be called first, since every other member uses the scope or
 * services it sets. Shutdown saves state, broadcasts shutdown messages, then releases the scope
 * and pub/sub.
 */
namespace DalveRo.SPO {
  using System;
  using System.Runtime.InteropServices;
  using Autofac;
  using DalveRo.SPO.Common;
  using DalveRo.Kit;
  using DalveRo.Kit.Extensions;
  using DalveRo.Log;
  using DalveRo.Kit.Events;
  using DalveRo.SPO.Domain;
  using DalveRo.SPO.Domain.Author;
  using DalveRo.SPO.Domain.Settings;
  using DalveRo.SPO.Domain.Messages;
  using DalveRo.SPO.Domain.UserData;
  using IConnectable = DalveRo.SPO.Common.IConnectable;

#pragma warning disable 1591
#pragma warning disable 3003

  /// <inheritdoc />
  [ComVisible(true)]
  [Guid("BE801F0E-C663-4A8D-9D8C-9F388B6B3405")]
  [ClassInterface(ClassInterfaceType.None)]
  public sealed partial class Runner : IRunner {
    ILifetimeScope fScope;
    IXLogger2 fLogger;
    IPubSub fPubSub;
    ISettings fSettings;

    public string Initialize(object envData) {
      _Initialize(new EnvData((dynamic)envData));
      dynamic constants = _CollectConstants();
      return Json.ToString(constants);
    }

    public void Connect(IConnectable target, object env) {
      // Each connected target gets its own child scope, begun from the runner's scope.
      var scope = this.fScope.BeginLifetimeScope();
      target.Connect(scope, (dynamic)env);
    }

    public void Shutdown() {
      this.fSettings.Save();
      // These messages go out before _Shutdown purges the pub/sub and disposes the scope.
      fPubSub.Publish(new SaveUserData()).Publish(new Shutdown());
      this.fLogger.SplitLine();
      _Shutdown();
    }

    public string Execute(object args) {
      var action = (string)((dynamic)args).action;
      dynamic post = null;
      switch(action) {
        case "CheckFileSiteOrigin":
          var msg = new CheckFileSiteOrigin(((dynamic)args).siteUrl, ((dynamic)args).chronicleId);
          fPubSub.Publish(msg);
          // FromSite is read only after Publish returns, so it carries whatever was set on the
          // message during publishing.
          post = new { msg.FromSite };
          break;
        case "SaveData":
          fPubSub.Publish(new SaveUserData());
          break;
        case "ConfigureSettings":
          fPubSub.Publish(new ConfigureSettings());
          break;
        default:
          break;
      }
      // Unknown actions, and actions that send no reply, return an empty string rather than JSON.
      return (post == null ? string.Empty : Json.ToString(post));
    }
    #region [...]
    public void GC() {
      Memory.Collect3();
    }

    public void Dump() {
      fPubSub.Publish(new Dump());
    }
    #endregion
  }
}
