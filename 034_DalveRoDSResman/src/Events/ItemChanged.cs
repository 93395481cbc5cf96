using DalveRo.DS.Resman.Docbase;

namespace DalveRo.DS.Resman.Events
{
    /** ItemChanged
     *  Event data to indicate the item being
     * changed, used in FolderPageModel and ListModel.
     */
    internal sealed class ItemChanged
    {
        /// <summary>
        /// Trigger names the source of the change.
        /// </summary>
        public string Trigger { get; set; }
        public ObjectItem Item { get; set; }
    }
}
