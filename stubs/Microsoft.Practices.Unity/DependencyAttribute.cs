// Stand-in for Unity 2's [Dependency] (Microsoft.Practices.Unity), which no registry serves: a
// property marked with it is filled from the container, by the optional registration name, when
// UnityContainer builds the object.
using System;

namespace Microsoft.Practices.Unity
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute()
        {
        }

        public DependencyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
