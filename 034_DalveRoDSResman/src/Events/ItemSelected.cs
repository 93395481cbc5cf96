using DalveRo.DS.Resman.Docbase;

namespace DalveRo.DS.Resman.Events
{
    /** ItemSelected
     *  Event data to indicate the item being selected,
     * used in FolderPageModel and ListModel.
     */
    internal sealed class ItemSelected
    {
        /// <summary>
        /// Trigger names the source of the selection.
        /// </summary>
        public string Trigger { get; set; }
        public ObjectItem Item { get; set; }
    }
}
