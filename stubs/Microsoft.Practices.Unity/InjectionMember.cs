// Stand-in for Unity 2's injection members (Microsoft.Practices.Unity), which no registry serves:
// each one builds the served Unity 5 member that does the work.
using System.Linq;

namespace Microsoft.Practices.Unity
{
    public abstract class InjectionMember
    {
        internal abstract global::Unity.Injection.InjectionMember CreateMember();
    }

    /// <summary>
    /// Picks the constructor whose parameters match the given values; a Type value is resolved from
    /// the container, a ResolvedArrayParameter builds an array, any other value is passed as it is.
    /// </summary>
    public class InjectionConstructor : InjectionMember
    {
        private readonly object[] fValues;

        public InjectionConstructor(params object[] parameterValues)
        {
            fValues = parameterValues ?? new object[0];
        }

        internal override global::Unity.Injection.InjectionMember CreateMember()
        {
            return new global::Unity.Injection.InjectionConstructor(fValues.Select(_ToValue).ToArray());
        }

        private static object _ToValue(object value)
        {
            var array = value as ResolvedArrayParameter;
            return array != null ? array.CreateParameter() : value;
        }
    }

    public abstract class ResolvedArrayParameter
    {
        internal abstract object CreateParameter();
    }

    /// <summary>
    /// An array of T for a constructor parameter, built from the given elements.
    /// </summary>
    public class ResolvedArrayParameter<T> : ResolvedArrayParameter
    {
        private readonly object[] fElements;

        public ResolvedArrayParameter(params object[] elementValues)
        {
            fElements = elementValues ?? new object[0];
        }

        internal override object CreateParameter()
        {
            return new global::Unity.Injection.ResolvedArrayParameter<T>(fElements);
        }
    }
}
