/*
 * Extension helpers for Autofac's ContainerBuilder and ILifetimeScope, plus small string helpers.
 * Each registration helper returns its builder so calls can be chained. The RegisterSingleton
 * variants share one instance for the container's life, while InstallType registrations get a new
 * instance per resolve. Provision resolves a type and returns the scope for further chaining.
 */
using Autofac;
using System;
using System.Linq;
using System.Collections.Generic;

namespace DalveRo.SPO.Common  {
  public static class Extensions {
    // container registrations
    public static ContainerBuilder RegisterSingleton<T>(this ContainerBuilder builder) where T : class {
      builder.RegisterType<T>().SingleInstance();
      return builder;
    }

    public static ContainerBuilder RegisterSingleton<TClass, TInterface>(this ContainerBuilder builder) where TClass : class {
      builder.RegisterType<TClass>().As<TInterface>().SingleInstance();
      return builder;
    }

    public static ContainerBuilder RegisterSingleton<TClass, TInterface, TInterface2>(this ContainerBuilder builder) where TClass : class {
      builder.RegisterType<TClass>().As<TInterface>().As<TInterface2>().SingleInstance();
      return builder;
    }

    public static ContainerBuilder InstallType<T>(this ContainerBuilder builder) where T : class {
      builder.RegisterType<T>();
      return builder;
    }

    public static ContainerBuilder InstallType<TClass, TInterface>(this ContainerBuilder builder) where TClass : class {
      builder.RegisterType<TClass>().As<TInterface>();
      return builder;
    }

    public static ContainerBuilder InstallInstance<T>(this ContainerBuilder builder, T instance) where T : class {
      builder.RegisterInstance(instance).As<T>();
      return builder;
    }

    // container extensions
    public static ILifetimeScope Provision<T>(this ILifetimeScope scope) {
      // The resolved object is discarded; the call only forces construction, so a singleton gets
      // built now rather than on first use.
      scope.Resolve<T>();
      return scope;
    }

    public static ILifetimeScope NewScope(this ILifetimeScope scope, string prefix) {
      // Prefix "job" gives a tag of "job_" followed by the current local tick count.
      return scope.BeginLifetimeScope(prefix + "_" + DateTime.Now.Ticks.ToString());
    }

    // string sequence helpers
    public static string JoinAll(this IEnumerable<string> values,string sep=";") {
      // A null sequence yields an empty string rather than throwing.
      return String.Join(sep, values ?? Array.Empty<string>());
    }

    public static string JoinLines(this IEnumerable<string> values, string sep = ";") {
      // Lines are joined with Environment.NewLine.
      return JoinAll(values, Environment.NewLine);
    }

    // other helpers
    public static string UrlToPath(this String url) {
      // Only "%20" is decoded, so "My%20Docs" becomes "My Docs" and any other escape stays as is.
      return url.Replace("%20", " ");
    }
  }
}
