using System.Collections;
using System.Collections.Generic;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Taskman
{
    /// <summary>
    /// Abstracts a collection of database objects.
    /// </summary>
    internal interface IObjectListView
    {
        /// <summary>
        /// Gets the fixed fields or null if fixed fields are not supported.
        /// </summary>
        IList<Field> FixedFields { get; }

        /// <summary>
        /// Gets the other fields.
        /// </summary>
        IEnumerable<Field> Fields { get; }

        /// <summary>
        /// Indicates whether this view has an actionable context menu.
        /// </summary>
        bool MenuVisible { get; }

        /// <summary>
        /// Executes the primary action on a single selection.
        /// </summary>
        /// <param name="item">Must be an object of type IDocSearchResult or IVdmSearchResult.</param>
        void DefaultAction(dynamic item);

        /// <summary>
        /// Updates the selection.
        /// </summary>
        /// <param name="selectedItems">May be null.</param>
        void Select(IList selectedItems);

        /// <summary>
        /// Indicates whether this collection of database objects has been purged.
        /// </summary>
        bool Purged { get; }
    }

}
