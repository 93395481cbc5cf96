using DalveRo.Library.Log;

namespace DalveRo.SP.Common.Service
{
    // XspServiceProvider is a repository that hosts core services
    public interface IXspServiceProvider
    {
        /// <summary>
        /// Core services shared through the add-in.
        /// </summary>
        IXLogger Logger { get; }
        IImageService Images { get; }
        IL10NService Display { get; }
        IHelpService Help { get; }
    }
}
