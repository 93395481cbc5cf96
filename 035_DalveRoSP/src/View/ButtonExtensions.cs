using System.Windows.Controls;

namespace DalveRo.SP.View
{
    /// <summary>
    /// Runs a button's command from the keyboard as a click would.
    /// </summary>
    internal static class ButtonExtensions
    {
        public static void ExecuteCommand(this Button button)
        {
            var command = button.Command;
            if (command != null && command.CanExecute(button.CommandParameter))
            {
                command.Execute(button.CommandParameter);
            }
        }
    }
}
