// Stand-in for Unity 2's resolver overrides (Microsoft.Practices.Unity), which no registry serves:
// they become the served Unity 5 parameter overrides.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Unity
{
    public abstract class ResolverOverride
    {
        internal abstract IEnumerable<global::Unity.Resolution.ResolverOverride> CreateOverrides();
    }

    /// <summary>
    /// Gives the constructor parameter of that name the value, for this resolve only.
    /// </summary>
    public class ParameterOverride : ResolverOverride
    {
        private readonly string fName;
        private readonly object fValue;

        public ParameterOverride(string parameterName, object parameterValue)
        {
            fName = parameterName;
            fValue = parameterValue;
        }

        internal override IEnumerable<global::Unity.Resolution.ResolverOverride> CreateOverrides()
        {
            yield return new global::Unity.Resolution.ParameterOverride(fName, fValue);
        }
    }

    /// <summary>
    /// Several parameter overrides, filled by collection initializer: { { "name", value }, ... }.
    /// </summary>
    public class ParameterOverrides : ResolverOverride, IEnumerable<ParameterOverride>
    {
        private readonly List<ParameterOverride> fOverrides = new List<ParameterOverride>();

        public void Add(string parameterName, object parameterValue)
        {
            fOverrides.Add(new ParameterOverride(parameterName, parameterValue));
        }

        public IEnumerator<ParameterOverride> GetEnumerator()
        {
            return fOverrides.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override IEnumerable<global::Unity.Resolution.ResolverOverride> CreateOverrides()
        {
            return fOverrides.SelectMany(o => o.CreateOverrides());
        }
    }
}
