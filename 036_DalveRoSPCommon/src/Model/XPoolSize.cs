/*
 * Sizes of the recent-template and recent-location pools, eight each.
 */
namespace DalveRo.SP.Common.Model {
    public static class XPoolSize {
        public static readonly int RecentTemplates = 8;
        public static readonly int RecentLocations = 8;
    }
}
