/*
 * Declares an internal step that patches one link attribute of an XML element and returns the
 * result as an object.
 */
using System.Xml.Linq;

namespace DalveRo.Library.Transfer.Core
{
    internal interface IOutOfScopeTransferItemBuilder
    {
        object PatchLink(string linkFilePath, 
            string filePath, XElement link, string attrName, string linkValue, string fragment);
    }
}
