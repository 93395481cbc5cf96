/*
 * Registers the add-in's core services into an Autofac container builder, taking file paths and
 * the owner window handle from the environment data. Most services are single instances built by
 * factory lambdas. The settings file, log file and language directory are therefore first touched
 * when those services are resolved, not at registration.
 */
namespace DalveRo.SPO {
  using DalveRo.SPO.Domain;
  using Autofac;
  using Autofac.Extras.AggregateService;
  using DalveRo.Log;
  using DalveRo.Kit;
  using DalveRo.Kit.Extensions;
  using DalveRo.Asset;
  using DalveRo.SPO.Common;
  using DalveRo.SPO.Domain.Settings;
  using DalveRo.Kit.Wpf.Service;
  using DalveRo.Kit.Events;

  static class Bootstrap {
    #region [...]
    public static void Wire(ContainerBuilder builder, EnvData env) {
      // services
      builder.RegisterAggregateService<IServices>();
      builder.Register(c => new SeriLogger(env.CmsLogPath))
        .As<IXLogger2>()
        .SingleInstance();

      builder.RegisterSingleton<EventAggregator, IEventAggregator>().RegisterSingleton<Common.Images, IImages>();
      builder.Register(c => new Nls(env.NlsDir))
        .As<INls>()
        .SingleInstance();

      builder.InstallType<ShellService, IShellService>();
      builder.Register(c => new ViewService(env.OwnerHwnd))
        .As<IViewService>()
        .SingleInstance();
      // Reads the settings from the configured file and stores that path on the result, so later
      // saves go to the same file.
      builder.Register(c => {
        var file = env.CmsCfgPath;
        var settings  = file.Read<Settings>();
        settings.FilePath = file;
        return settings;
      })
      .As<ISettings>()
      .SingleInstance();
      // Registered without SingleInstance, so each resolve of IPublisher or IPubSub gets a new
      // PubSub instance.
      builder.RegisterType<PubSub>()
        .As<IPublisher>()
        .As<IPubSub>();
    }
    #endregion
  }
}
