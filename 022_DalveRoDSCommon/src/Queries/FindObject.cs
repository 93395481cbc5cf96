/*
 * Query type pairing an object id string with a settable ICmsObject.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Queries
{
    public sealed class FindObject
    {
        public string ObjectId { get; set; }
        public ICmsObject Object { get; set; }
    }
}
