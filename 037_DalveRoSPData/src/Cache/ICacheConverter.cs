/*
 * Declares one conversion step that acts on a site location through an ICacheFileManager.
 */
namespace DalveRo.SP.Data.Cache
{
    internal interface ICacheConverter
    {
        void Convert(string siteLocation, ICacheFileManager fileManager);
    }
}
