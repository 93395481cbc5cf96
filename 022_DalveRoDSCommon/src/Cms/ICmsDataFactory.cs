/*
 * Turns an untyped source object into a CmsId, folder data or document data.
 */
namespace DalveRo.DS.Common.Cms
{
    public interface ICmsDataFactory
    {
        CmsId CreateCmsId(object data);
        ICmsData CreateFolderData(object data);
        ICmsData CreateDocumentData(object data);
    }
}
