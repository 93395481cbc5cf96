/*
 * Schema lookups for a named repository: document and folder types, formats per type, templates,
 * XML apps, object types and type info.
 */
namespace DalveRo.DS.Query.Schema
{
    public interface ISchemaProvider
    {
        string RepositoryName { get; }

        void FetchDocumentTypes();

        void FetchFolderTypes();

        void FetchFormats(string type);

        void FetchTemplates();

        void FetchXmlApps();

        void FetchObjectTypes();

        void FetchTypeInfo(string type);
    }
}
