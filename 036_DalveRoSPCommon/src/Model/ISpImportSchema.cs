/*
 * An import schema: its name, the XML file extensions it covers and a link attribute-names value.
 */
using System.Collections.Generic;

namespace DalveRo.SP.Common.Model
{
    public interface ISpImportSchema
    {
        IEnumerable<string> XmlFileExtensions { get; }
        string Name { get; }
        string LinkAttrNamesValue { get; }
    }
}
