/*
 * IsEditable is a nullable bool, so null is a third state beside true and false.
 */
namespace DalveRo.DS.Common.Commands {
    public sealed class EditOrView {
        public bool? IsEditable { get; set; }
    }
}
