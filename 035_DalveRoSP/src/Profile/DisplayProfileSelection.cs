/*
 * Result of choosing a display profile, carrying the selected profile name with its field infos
 * and order infos.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Profile
{
    public sealed class DisplayProfileSelection : IProfileSelection
    {
        /// <summary>
        /// A new selection has no fields and an empty name, while OrderInfoCollection stays null
        /// until a profile is found.
        /// </summary>
        public DisplayProfileSelection()
        {
            FieldInfoCollection = new IFieldInfo[0];
            SelectedProfileName = string.Empty;
        }

        public IEnumerable<IFieldInfo> FieldInfoCollection { get; set; }

        public string SelectedProfileName { get; set; }

        public IEnumerable<IOrderInfo> OrderInfoCollection { get; set; }
    }
}
