using System;

using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Model
{
    /// <summary>
    /// SP item interface.
    /// </summary>
    internal interface ISpItem
    {
        /// <summary>
        /// Gets the GUID the item.
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Gets the version of the item.
        /// </summary>
        VersionInfo Version { get; }

        /// <summary>
        /// Gets the relative URL of the SP web.
        /// </summary>
        string RelativeWebUrl { get; }

        /// <summary>
        /// Gets the relative URL of the SP (list) item.
        /// </summary>
        string RelativeUrl { get; }

        /// <summary>
        /// Gets the IXData object.
        /// </summary>
        IXData Data { get; }
    }
}
