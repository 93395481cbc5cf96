using DalveRo.Library.Log;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Data.Internal
{
    /// <summary>
    /// SP site service interface providing service APIs
    /// to track a SP site.
    /// </summary>
    internal interface ISpSiteService
    {
        /// <summary>
        /// Gets the logger.
        /// </summary>
        IXLogger Logger { get; }

        /// <summary>
        /// Gets the image key service.
        /// </summary>
        IImageKeyService ImageKeyService { get; }
    }
}
