using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Import
{
    /// <summary>
    /// One local file to import: it keeps its file name as the object name.
    /// </summary>
    internal sealed class ImportItem : IImportItem
    {
        public ImportItem(string filePath, string type, string format)
        {
            FilePath = filePath;
            ObjectName = System.IO.Path.GetFileName(filePath);
            Type = type;
            Format = format;
        }

        public string FilePath { get; }
        public string ObjectName { get; }
        public string Type { get; }
        public string Format { get; }
        public string XmlApp => null;
    }
}
