/*
 * Looks up content type names by id and adds or updates id, path and name entries.
 */
namespace DalveRo.SPO.Domain.Create
{
    public interface ICreationScheme
    {
        string FindContentTypeNameById(string id);

        void AddOrUpdate(string id, string path, string ctName);
    }
}
