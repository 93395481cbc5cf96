/*
 * Carries one action text, fixed when the command is constructed.
 */
namespace DalveRo.DS.Common.Commands {
    public sealed class StartCommand {
        public StartCommand(string action) {
            this.Action = action;
        }
        
        public string Action { get; private set; }        
    }
}
