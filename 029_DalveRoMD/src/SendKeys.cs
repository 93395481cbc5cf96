/*
 * Simulates a key press by raising a KeyDown event for the given key through the WPF input
 * manager.
 */
using System.Windows;
using System.Windows.Input;

namespace DalveRo.MD
{
    public static class SendKeys
    {
        public static void Send(Key key)
        {
            // With no keyboard or active source, the event has no target, so the press is skipped.
            if (Keyboard.PrimaryDevice == null || Keyboard.PrimaryDevice.ActiveSource == null)
            {
                return;
            }

            var targetedKeyEventArgs = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, key)
            {
                RoutedEvent = Keyboard.KeyDownEvent
            };

            InputManager.Current.ProcessInput(targetedKeyEventArgs);
        }
    }
}
