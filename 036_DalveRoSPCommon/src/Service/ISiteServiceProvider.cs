/*
 * Exposes a site service; ISiteService.CreateRootViewModel takes one as its argument.
 */
namespace DalveRo.SP.Common.Service
{
    public interface ISiteServiceProvider
    {
        ISiteService SiteService { get; }
    }
}
