/*
 * Pairs a CMS object with the local file path used when it is opened for editing.
 */
namespace DalveRo.SPO.Domain.Checkout
{
    using DalveRo.Kit.Extensions;
    using DalveRo.SPO.Domain.Cms;

    public sealed class CheckoutPackage : OperationPackage
    {
        public CheckoutPackage(ICmsObject cmsObj, string editFilePath) : base(cmsObj)
        {
            EditFilePath = editFilePath;
        }
        public string EditFilePath { get;  }
        /// <summary>
        /// Editing state is derived only from EditFilePath, so there is no separate flag to keep in
        /// sync.
        /// </summary>
        public bool IsEditing => EditFilePath.HasValue();
    }
}
