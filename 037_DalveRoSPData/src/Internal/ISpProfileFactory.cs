using Microsoft.SharePoint.Client;

using DalveRo.Library.Profile;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Data.Internal
{
    /// <summary>
    /// Profile factory creating Profile instance.
    /// </summary>
    internal interface ISpProfileFactory
    {
        /// <summary>
        /// Create a IFetchProfile instance.
        /// </summary>
        /// <param name="view">SP view</param>
        /// <returns></returns>
        IFetchProfile CreateFetchProfile(View view);

        /// <summary>
        /// Create a IDisplayProfile instance.
        /// </summary>
        /// <param name="view">SP view</param>
        /// <returns></returns>
        IDisplayProfile CreateDisplayProfile(View view);

        /// <summary>
        /// Create a IFieldsProfile instance.
        /// </summary>
        /// <param name="fields">Field collection</param>
        /// <returns></returns>
        IFieldsProfile CreateFieldsProfile(FieldCollection fields);
    }
}
