/*
 * Describes one file to import: its path, target object name, type, format and XML application.
 */
using System;

namespace DalveRo.DS.Common.Models
{
    public interface IImportItem
    {
        string FilePath { get; }
        string ObjectName { get; }
        string Type { get; }
        string Format { get; }
        string XmlApp { get; }
    }
}
