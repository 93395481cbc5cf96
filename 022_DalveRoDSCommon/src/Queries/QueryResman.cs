/*
 * Query type holding a single selected folder path string.
 */
namespace DalveRo.DS.Common.Queries
{
    public sealed class QueryResman
    {
        public string SelectedFolderPath { get; set; }
    }
}
