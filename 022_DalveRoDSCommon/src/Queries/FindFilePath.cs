/*
 * Holds an object id with editing and viewing paths; FilePath gives the editing path when it has a
 * value, otherwise the viewing path.
 */
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FindFilePath
    {
        public string ObjectId { get; set; }
        public string EditingPath { get; set; }
        public string ViewingPath { get; set; }
        public string FilePath
        {
            get { return !EditingPath.HasValue() ? ViewingPath : EditingPath; }
        }
    }
}
