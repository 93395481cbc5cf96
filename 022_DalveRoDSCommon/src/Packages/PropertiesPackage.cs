using System.Collections.Generic;
using DalveRo.Kit.Models;
using DalveRo.Kit.Extensions;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Packages
{
    /// <summary>
    ///     Represents the proxy to the object properties for edting
    /// </summary>
    public sealed class PropertiesPackage
    {
        private List<KeyObject> fUpdates = new List<KeyObject>();

        /// <summary>
        ///     Gets or sets the associated object
        /// </summary>
        public ICmsObject Object { get; set; }

        /// <summary>
        ///     Gets the object identifier of associate object.
        /// </summary>
        public string ObjectId => Object.Id.ObjectId;

        /// <summary>
        ///     Gets the name of associate object.
        /// </summary>
        public string Name => Object.Name;

        /// <summary>
        ///     Gets the version label of associate object.
        /// </summary>
        public string Version => Object.Version;

        /// <summary>
        ///     Gets the base type of associate object.
        /// </summary>
        public CmsType BaseType => Object.BaseType;

        /// <summary>
        ///     Gets the DF type of associate object.
        /// </summary>
        public string Type => Object.Type;

        /// <summary>
        ///     Gets the content mime type of associate object.
        /// </summary>
        public string Format => Object.Format;

        /// <summary>
        ///     Gets whether associate object is CURRENT or an archieved version.
        /// </summary>
        public bool IsCurrent => Object.IsCurrent;

        /// <summary>
        ///     Gets the Key/Value pairs of updated properties.
        /// </summary>
        public IEnumerable<KeyObject> Updates => fUpdates;

        /// <summary>
        ///     Gets whether one ore more properties have been modified.
        /// </summary>
        public bool IsUpdated => !fUpdates.IsEmpty();

        /// <summary>
        ///     Collects an Attribute / Value pair whether the value has been modified.
        /// </summary>
        /// <param name="update">The Name / Value pair mapping.</param>
        public void Collect(KeyObject update)
        {
            // No de-duplication is done, so collecting the same attribute twice keeps both entries
            // in order.
            fUpdates.Add(update);
        }
    }
}
