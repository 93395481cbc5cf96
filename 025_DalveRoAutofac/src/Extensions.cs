/*
 * Adds fluent helpers over Autofac: the ContainerBuilder extensions register a type and return the
 * same builder so calls chain, and the ILifetimeScope extensions return a scope. RegisterSingleton
 * shares one instance per container, and InstallType keeps Autofac's default lifetime.
 */
using Autofac;
using System;

namespace DalveRo.Autofac
{
    public static class Extensions
    {
        public static ContainerBuilder RegisterSingleton<T>(this ContainerBuilder builder)
            where T : class
        {
            builder.RegisterType<T>().SingleInstance();
            return builder;
        }

        public static ContainerBuilder RegisterSingleton<TClass, TInterface>(this ContainerBuilder builder)
            where TClass : class
        {
            // Once As is given, TClass is exposed only as TInterface and not as itself.
            builder.RegisterType<TClass>().As<TInterface>().SingleInstance();
            return builder;
        }

        public static ContainerBuilder RegisterSingleton<TClass, TInterface, TInterface2>(this ContainerBuilder builder)
            where TClass : class
        {
            // Both As calls sit on one registration, so TInterface and TInterface2 resolve to the
            // same singleton.
            builder.RegisterType<TClass>()
                .As<TInterface>()
                .As<TInterface2>()
                .SingleInstance();
            return builder;
        }

        public static ContainerBuilder InstallType<T>(this ContainerBuilder builder)
            where T : class
        {
            builder.RegisterType<T>();
            return builder;
        }

        public static ContainerBuilder InstallType<TClass, TInterface>(this ContainerBuilder builder)
            where TClass : class
        {
            builder.RegisterType<TClass>().As<TInterface>();
            return builder;
        }

        public static ContainerBuilder InstallInstance<T>(this ContainerBuilder builder, T instance)
            where T : class
        {
            builder.RegisterInstance(instance).As<T>();
            return builder;
        }

        public static ILifetimeScope Provision<T>(this ILifetimeScope scope)
        {
            // The resolved object is discarded; the call only forces its creation now and returns
            // the scope for chaining.
            scope.Resolve<T>();
            return scope;
        }

        public static ILifetimeScope NewScope(this ILifetimeScope scope, string prefix)
        {
            // The tag is the prefix, an underscore and the current tick count, so "job" gives
            // "job_" followed by digits.
            return scope.BeginLifetimeScope(prefix + "_" + DateTime.Now.Ticks.ToString());
        }
    }
}
