/*
 * A list query result; beyond the shared response contracts it adds only a relative web URL.
 */
using DalveRo.Library.Feature;

namespace DalveRo.SP.Common.Message
{
    public interface IQueryListResponse : IActionResponse, IInitializable, IErrorAware
    {
        string RelativeWebUrl { get; }
    }
}
