/*
 * Message carrying a category's new name, which can only be set through the constructor.
 */
namespace DalveRo.SP.Module.ControlPanel.Template.Event
{
    public class TemplateCategoryNameUpdatedEvent
    {
        public TemplateCategoryNameUpdatedEvent(string newName)
        {
            NewName = newName;
        }

        public string NewName { get; private set; }
    }
}
