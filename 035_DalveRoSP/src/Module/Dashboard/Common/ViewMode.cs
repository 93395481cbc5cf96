/*
 * Two dashboard modes. Site is the first member, so default(ViewMode) here is Site.
 */
namespace DalveRo.SP.Module.Dashboard.Common
{
    internal enum ViewMode
    {
        Site,
        Search
    }
}
