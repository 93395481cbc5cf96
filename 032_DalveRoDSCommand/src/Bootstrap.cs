/*
 * Registers each document command class in the Autofac container under its matching interface, so
 * callers resolve commands such as ICheckin or ICheckout through that interface rather than
 * constructing the concrete class themselves.
 */
namespace DalveRo.DS.Command
{
  using global::Autofac;
    using global::DalveRo.DS.Common;

public static class Bootstrap {
    public static void Wire(ContainerBuilder builder, AppData data) {
      builder.RegisterType<Create>().As<ICreate>();
      builder.RegisterType<Import>().As<IImport>();
      builder.RegisterType<Delete>().As<IDelete>();
      builder.RegisterType<Checkout>().As<ICheckout>();
      builder.RegisterType<Checkin>().As<ICheckin>();
      builder.RegisterType<Revert>().As<IRevert>();
      builder.RegisterType<Property>().As<IProperty>();
      builder.RegisterType<Copy>().As<ICopy>();
      builder.RegisterType<Move>().As<IMove>();
      builder.RegisterType<Export>().As<IExport>();
    }
  }
}
