/*
 * Read-only access to five manifest strings: display, general, search, template and user.
 */
namespace DalveRo.SP.Common.Model
{
    public interface ISpDataConfig
    {
        string DisplayManifest { get; }
        string GeneralManifest { get; }
        string SearchManifest { get; }
        string TemplateManifest { get; }
        string UserManifest { get; }
    }
}
