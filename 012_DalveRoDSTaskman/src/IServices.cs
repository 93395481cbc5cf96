using DalveRo.DS.Common;
using DalveRo.Kit.Events;
using DalveRo.Log;

namespace DalveRo.DS.Taskman
{
    /// <summary>
    /// Represents common application services.
    /// </summary>
    internal interface IServices
    {
        /// <summary>
        /// Gets the event manager.
        /// </summary>
        IPubSub PubSub { get; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        IXLogger Logger { get; }

        /// <summary>
        /// Gets the images manager.
        /// </summary>
        IImages Images { get; }

        /// <summary>
        /// Gets the i8n manager.
        /// </summary>
        INls Nls { get; }
    }

}
