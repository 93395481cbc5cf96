/*
 * Registers the logger, the image cache and the text table with Autofac as single shared
 * instances, passing the image and text folders from AppData into the constructors' path
 * parameters.
 */
using Autofac;
using DalveRo.Log;

namespace DalveRo.DS.Common
{
    public static class Bootstrap
    {
        public static void Wire(ContainerBuilder builder, AppData data)
        {
            // Common
            builder.RegisterType<Log4NetLogger>()
                .As<IXLogger>()
                .SingleInstance();
            builder.RegisterType<Images>()
                .As<IImages>()
                .WithParameter("path", data.ImgPath)
                .SingleInstance();
            builder.RegisterType<Nls>()
                .As<INls>()
                .WithParameter("path", data.NlsPath)
                .SingleInstance();
        }
    }
}
