/*
 * Lists version steps with the implicit values 0, 1 and 2, so Major compares greatest.
 */
namespace DalveRo.DS.Common.Cms
{
    public enum CmsVersion
    {
        Same,
        Minor,
        Major
    }
}
