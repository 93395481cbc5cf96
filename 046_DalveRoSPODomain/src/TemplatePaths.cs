/*
 * Holds recent, local and remote template locations, which only code in this assembly can set.
 */
namespace DalveRo.SPO.Domain
{
    public sealed class TemplatePaths
    {
        public string RecentPath { get; internal set; }

        public string LocalDir { get; internal set; }

        public string RemotePath { get; internal set; }
    }
}
