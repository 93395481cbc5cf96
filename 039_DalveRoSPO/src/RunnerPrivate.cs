/*
 * Builds and tears down the runner's state. It first sets WPF DPI and styles, then fills one
 * Autofac builder from every module's Bootstrap. Next it resolves the core services into fields
 * and lets the modules resolve their own. _Shutdown undoes this by purging the pub/sub and
 * disposing the scope.
 */
namespace DalveRo.SPO {
  using System;
  using System.Dynamic;
  using DalveRo.SPO.Domain;
  using DalveRo.SPO.WorkSet;
  using DalveRo.Kit;
  using DalveRo.Log;
  using Autofac;
  using Wpf = DalveRo.Kit.Wpf;
  using DalveRo.SPO.Domain.Settings;
  using DalveRo.Kit.Events;
  using DalveRo.Kit.Wpf.Service;
  using DalveRo.Asset;
  using DalveRo.SPO.Common;

  partial class Runner {
    void _Initialize(EnvData env) {
      // call it asap: it sets its own stuffs
      _SetupWpf(env);

      _Wire(env);
      _Resolve(env);

      _Subscribe();
    }

    void _SetupWpf(EnvData env) {
      // A DPI-aware host turns on per-monitor DPI; otherwise DPI is configured with false.
      if (env.DpiAware) {
        NativeMethods.EnablePerMonitorDpi();
      } else {
        NativeMethods.ConfigDpi(env.DpiAware);
      }

      _MergeResources(env);
    }

    static void _MergeResources(EnvData env) {
      Wpf.Extensions.WpfExtensions.MergeAsStyle(env.StylePath);
    }

    void _Wire(EnvData env) {
      var builder = new ContainerBuilder();
      Bootstrap.Wire(builder, env);
      App.Bootstrap.Wire(builder, env);
      App.View.Bootstrap.Wire(builder, env);
      Author.Bootstrap.Wire(builder, env);
      SharePoint.Bootstrap.Wire(builder, env);
      Command.Bootstrap.Wire(builder, env);
      Connector.Bootstrap.Wire(builder, env);
      View.Bootstrap.Wire(builder, env);
      Query.Bootstrap.Wire(builder, env);
      TaskSet.Bootstrap.Wire(builder, env);
      WorkSet.Bootstrap.Wire(builder, env);

      // Only the lifetime scope is kept; every later resolve and each Connect child scope come
      // from it.
      this.fScope = builder.Build().BeginLifetimeScope();
    }

    void _Resolve(EnvData env) {
      // inject here
      this.fLogger = this.fScope.Resolve<IXLogger2>();
      this.fPubSub = this.fScope.Resolve<IPubSub>();
      this.fSettings = this.fScope.Resolve<ISettings>();
      // Sanitize runs before LoggingDebugEnabled is read, so the flag comes from the corrected
      // settings.
      this.fSettings.Sanitize();

      Message.Loggable = this.fSettings.LoggingDebugEnabled;

      // Module resolves run after the logger, pub/sub and settings exist; only some modules
      // receive the environment data.
      App.Bootstrap.Resolve(this.fScope, env);
      Author.Bootstrap.Resolve(this.fScope, env);
      Connector.Bootstrap.Resolve(this.fScope, env);
      SharePoint.Bootstrap.Resolve(this.fScope);
      Command.Bootstrap.Resolve(this.fScope);
      Query.Bootstrap.Resolve(this.fScope, env);
    }

    object _CollectConstants() {
      var kv = new ExpandoObject();
      WorkSet.Bootstrap.CollectConstants(kv);
      return kv;
    }

    void _Subscribe() {
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(_ExceptionUnhandled);
    }

    void _ExceptionUnhandled(object sender, UnhandledExceptionEventArgs e) {
      this.fLogger.Error((Exception)e.ExceptionObject);
    }

    void _Shutdown() {
      // The fields are cleared after release, so the purged pub/sub and disposed scope are not
      // kept.
      this.fPubSub ?.Purge();
      this.fPubSub = null;
      this.fScope ?.Dispose();
      this.fScope = null;
    }
  }
}
