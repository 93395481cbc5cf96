using Autofac;
using DalveRo.Kit.Events;

namespace DalveRo.DS.Resman
{
    /** Bootstrap
     * static class
     */
    public static class Bootstrap
    {
// internal
        #region Wire
        internal static void Wire(ContainerBuilder builder)
        {
// PubSub
            builder.RegisterType<PubSub>().As<IPublisher>()
                .As<IPubSub>();
// Debug
            builder.RegisterType<Debug>().SingleInstance();
// ViewFactory
            builder.RegisterType<ViewFactory>().SingleInstance();
// App
            builder.RegisterType<App>().As<IApp>();
// Shell
            builder.RegisterType<Shell.ShellView>();
            // Types without SingleInstance use Autofac's default of a new instance per resolve.
            builder.RegisterType<Shell.ShellViewModel>();
            builder.RegisterType<Shell.StartPage>();
            builder.RegisterType<Shell.StartPageModel>();
            // A fresh page is created for each connected repository, so no state carries over
            // between sessions.
            builder.RegisterType<Shell.DocbasePage>();                  // per session (create new)
            builder.RegisterType<Shell.DocbasePageModel>();             // per session (create new)
// Docbase
            builder.RegisterType<Docbase.FolderPage>();                 // per session (create new)
            builder.RegisterType<Docbase.FolderPageModel>();            // per session (create new)
            builder.RegisterType<Docbase.ObjectMenu>();
            builder.RegisterType<Docbase.ObjectTree>();                 // per session (create new)
            builder.RegisterType<Docbase.ObjectTreeMenu>();
            builder.RegisterType<Docbase.ObjectList>();                 // per session (create new)
            builder.RegisterType<Docbase.ObjectListMenu>();
            builder.RegisterType<Docbase.ObjectLists>();                // per session (create new)
        }
        #endregion
        #region Resolve
        /// <summary>
        /// Resolving Debug here forces its single instance to be built at startup instead of on
        /// first use.
        /// </summary>
        internal static void Resolve(IContainer container)
        {
            // Debug is registered with SingleInstance, so this is the instance every later resolve
            // returns.
            container.Resolve<Debug>();
        }
        #endregion
    }
}
