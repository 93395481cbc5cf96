/*
 * Registers the module's types with an Autofac builder and, once the container is built, forces
 * the shared ViewFactory to be created.
 */
using Autofac;
using DalveRo.Kit.Events;

namespace DalveRo.DS.Taskman
{
    public static class Bootstrap
    {
        internal static void Wire(ContainerBuilder builder)
        {
            // No lifetime is set, so Autofac creates a new PubSub on each resolve of IPublisher or
            // IPubSub.
            builder.RegisterType<PubSub>().As<IPublisher>().As<IPubSub>();

            builder.RegisterType<ViewFactory>().SingleInstance();

            builder.RegisterType<ShellViewModel>();
            builder.RegisterType<ShellView>();

            builder.RegisterType<ProgressPageModel>();
            // Each view is registered as the IView of its model, so a view can be resolved from
            // the model type.
            builder.RegisterType<ProgressPage>().As<Kit.Wpf.Mvvm.IView<ProgressPageModel>>();

            builder.RegisterType<ResultsPageModel>();
            builder.RegisterType<ResultsPage>().As<Kit.Wpf.Mvvm.IView<ResultsPageModel>>();

            builder.RegisterType<ObjectMenu>();
            builder.RegisterType<ObjectListMenu>();
        }

        internal static void Resolve(IContainer container)
        {
            // Ensures view factory is constructed

            container.Resolve<ViewFactory>();
        }
    }
}
