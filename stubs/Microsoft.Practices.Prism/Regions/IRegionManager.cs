// Stand-in for Prism 4's region manager (Microsoft.Practices.Prism.Regions), which no registry
// serves: named regions of the shell that views are shown in. The SP shell names none, so the
// collection stays empty unless a region is added.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionCollection
    {
        /// <summary>
        /// Throws when no region of that name was added.
        /// </summary>
        IRegion this[string regionName] { get; }

        void Add(IRegion region);
    }

    public interface IRegion
    {
        string Name { get; }

        IEnumerable<object> Views { get; }

        IEnumerable<object> ActiveViews { get; }

        void Add(object view);

        void Activate(object view);

        void Deactivate(object view);
    }

    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection fRegions = new RegionCollection();

        public IRegionCollection Regions
        {
            get { return fRegions; }
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> fRegions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    IRegion region;
                    if (!fRegions.TryGetValue(regionName, out region))
                    {
                        throw new KeyNotFoundException(string.Format("The region manager does not contain the {0} region.", regionName));
                    }
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                fRegions.Add(region.Name, region);
            }
        }
    }
}
