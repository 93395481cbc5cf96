// Stand-in for Unity 2's lifetime managers (Microsoft.Practices.Unity), which no registry serves:
// each one names the served Unity 5 lifetime that does the work.
namespace Microsoft.Practices.Unity
{
    public abstract class LifetimeManager
    {
        internal abstract global::Unity.Lifetime.LifetimeManager CreateLifetime();
    }

    /// <summary>
    /// One instance per container: built on the first resolve and handed out on every later one.
    /// </summary>
    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        internal override global::Unity.Lifetime.LifetimeManager CreateLifetime()
        {
            return new global::Unity.Lifetime.ContainerControlledLifetimeManager();
        }
    }
}
