/*
 * Registers the connector's services in a Unity container, reading ISpConfig from that container,
 * so the config must already be registered. The reference mode picks the link encoder, and a
 * configured hook type is instantiated, with DummyAdapterHook as fallback.
 */
using System;
using Microsoft.Practices.Unity;

using DalveRo.Library.Extension;
using DalveRo.Library.Transfer;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Connector.Core;
using DalveRo.SP.Connector.Link;
using DalveRo.SP.Connector.Link.Core;
using DalveRo.SP.Connector.Model;

namespace DalveRo.SP.Connector
{
    public static class Bootstrapper
    {
        public static void Register(IUnityContainer container)
        {
            ISpConfig spConfig = container.Resolve<ISpConfig>();
            _RegisterLinkEncoder(container,spConfig);
            _RegisterAdapterHook(container, spConfig);

            container.RegisterSingleton<ILinkConverter, LinkConverter>();
            container.RegisterSingleton<ILinkPatcher, LinkPatcher>();
            container.RegisterSingleton<IConnector, SpConnector>();
        }

        private static void _RegisterLinkEncoder(IUnityContainer container, ISpConfig spConfig)
        {
            // Modes match case-sensitively, and any other value, null included, selects
            // IdLinkEncoder. No lifetime is given, so each resolve builds a new encoder.
            switch(spConfig.ReferenceMode)
            {
                case "absoluteMode": container.RegisterType<ILinkEncoder, AbsoluteLinkEncoder>();
                    break;
                case "nixMode" : container.RegisterType<ILinkEncoder, NixLinkEncoder>();
                    break;
                default: container.RegisterType<ILinkEncoder, IdLinkEncoder>();
                    break;
            }
        }

        private static void _RegisterAdapterHook(IUnityContainer container, ISpConfig spConfig)
        {
            if (spConfig.AdapterHookType != null)
            {
                // If construction or the cast to IAdapterHooks throws, the exception is discarded
                // and control reaches the DummyAdapterHook registration.
                try
                {
                    IAdapterHooks hook = (IAdapterHooks)Activator.CreateInstance(spConfig.AdapterHookType);
                    // Every resolve of IAdapterHooks returns this one instance.
                    container.RegisterInstance<IAdapterHooks>(hook);
                    return;
                }
                catch {}  
            }
            container.RegisterSingleton<IAdapterHooks, DummyAdapterHook>();
        }
    }
}
