// Stand-in for Autofac.Extras.AggregateService (not served here): RegisterAggregateService<T>() registers an
// interface whose members hand back services of the container. The proxy comes from Castle.Core's DynamicProxy.
// An internal interface needs [InternalsVisibleTo("DynamicProxyGenAssembly2")] in its own assembly.
using System.Linq;
using Autofac.Builder;
using Autofac.Core;
using Castle.DynamicProxy;

namespace Autofac.Extras.AggregateService
{
    public static class AggregateServiceExtensions
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        /// <summary>
        /// Each resolve of TInterface gives a proxy on the resolving scope. A getter resolves its type
        /// there once and keeps it, so a holder subscribes and purges on the same service; each call of
        /// a method with arguments resolves anew, the arguments as typed parameters.
        /// </summary>
        public static IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle> RegisterAggregateService<TInterface>(this ContainerBuilder builder)
            where TInterface : class
        {
            return builder.Register(c => Generator.CreateInterfaceProxyWithoutTarget<TInterface>(new ResolvingInterceptor(c.Resolve<IComponentContext>())))
                .As<TInterface>()
                .InstancePerDependency();
        }

        private sealed class ResolvingInterceptor : IInterceptor
        {
            private readonly IComponentContext fContext;
            private readonly System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, object> fKept =
                new System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, object>();

            public ResolvingInterceptor(IComponentContext context)
            {
                fContext = context;
            }

            public void Intercept(IInvocation invocation)
            {
                var method = invocation.Method;
                if (method.ReturnType == typeof(void))
                    throw new System.InvalidOperationException($"{method.DeclaringType.Name}.{method.Name} returns nothing to resolve.");
                var parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    lock (fKept)
                    {
                        if (!fKept.TryGetValue(method, out var kept))
                            fKept[method] = kept = fContext.Resolve(method.ReturnType);
                        invocation.ReturnValue = kept;
                    }
                    return;
                }
                invocation.ReturnValue = fContext.Resolve(method.ReturnType,
                    parameters.Select((p, i) => (Parameter)new TypedParameter(p.ParameterType, invocation.Arguments[i])));
            }
        }
    }
}
