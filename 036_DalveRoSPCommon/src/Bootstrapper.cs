/*
 * Registers this library's unit of work, services, models, operator providers, transfer builder
 * and view plumbing into a Unity container, with env as the host environment object. Some steps
 * resolve earlier registrations at once, so order matters: the host service is resolved right
 * after its registration, and its directories and owner window handle feed later constructors.
 * IXLogger and IPubSub are resolved during Register, so they must already be in the container
 * before it is called. Unit of work and cache config use the default RegisterType lifetime, so
 * each resolve gives a new instance; every other entry is one shared instance.
 */
using Microsoft.Practices.Unity;
using DalveRo.Library;
using DalveRo.Library.Condition.Operator;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.Service.Core;
using DalveRo.Library.Extension;
using DalveRo.Library.Transfer;
using DalveRo.Library.Transfer.Core;
using DalveRo.Library.Work;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Common
{
    public static class Bootstrapper
    {
        public static void Register(IUnityContainer container, object env)
        {
            // work
            container.RegisterType<IUnitOfWork, UnitOfWork>();
            
            // service
            container.RegisterSingleton<IHostService, HostService>(new InjectionConstructor(env));
            // Resolving here builds the host singleton now; this must come after its registration
            // and before the resolver and view registrations that read its properties.
            var hostSvc = container.Resolve<IHostService>();
            
            // model
            container.RegisterType<ISpCacheConfig, SpCacheConfig>();
            // The logger, pub/sub and both directory strings are fetched once, while Register
            // runs, and fixed into the constructor call.
            container.RegisterSingleton<ISpDataConfig, SpDataConfig>(
                new InjectionConstructor(
                    container.Resolve<DalveRo.Library.Log.IXLogger>(),
                    container.Resolve<IPubSub>(),
                    env.ReturnString("spResDataDir"),
                    env.ReturnString("spCmsDir")
                )
            );

            // The resolver receives a string array holding the .NET directory first and the host
            // directory second.
            container.RegisterSingleton<ILibraryResolver, LibraryResolver>(
                new InjectionConstructor(
                    new ResolvedArrayParameter<string>(hostSvc.DotNetDir, hostSvc.XspDir)
                )
            );

            // service
            container.RegisterSingleton<IClipboardService, ClipboardService>();
            container.RegisterSingleton<IImageService, ImageService>();
            container.RegisterSingleton<IL10NService, L10NService>();
            container.RegisterSingleton<IHelpService, HelpService>();
            // Its constructor takes the resolver, logger, image, text and help services; Unity
            // supplies them from the container when this provider is first resolved.
            container.RegisterSingleton<IXspServiceProvider, XspServiceProvider>();

            // provider
            container.RegisterSingleton<ILogicOperatorProvider, LogicOperatorProvider>();
            container.RegisterSingleton<ISelectOperatorProvider, SelectOperatorProvider>();

            // model
            container.RegisterSingleton<ISpGeneralInfo, SpGeneralInfo>(
                new InjectionConstructor(
                    container.Resolve<DalveRo.Library.Log.IXLogger>(),
                    container.Resolve<IPubSub>(),
                    container.Resolve<ISpDataConfig>()
                )
            );

            // transfer
            container.RegisterSingleton<ITransferInfoBuilder, TransferInfoBuilder>();

            // view
            container.RegisterSingleton<IViewService, ViewService>(
                new InjectionConstructor(container, hostSvc.OwnerHwnd)
            );

            // prism
            container.RegisterSingleton<IPrismServiceProvider, PrismServiceProvider>();
            container.RegisterSingleton<IShellService, ShellService>();
        }
    }
}
