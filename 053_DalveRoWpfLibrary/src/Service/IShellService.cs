using System;
using System.Collections.Generic;
using System.Windows;

namespace DalveRo.Wpf.Library.Service
{
    /// <summary>
    /// Message and input boxes, and the clipboard.
    /// </summary>
    public interface IShellService
    {
        bool YesNoMessageBox(string message);

        /// <summary>
        /// True for yes, false for no, null for cancel.
        /// </summary>
        bool? YesNoCancelMessageBox(string message);

        /// <summary>
        /// The text entered, or an empty string when cancelled.
        /// </summary>
        string InputBox(string message, string title, string defaultValue = "");

        void ErrorBox(string message, string title);

        /// <summary>
        /// Puts the lines on the clipboard as one text.
        /// </summary>
        void PasteToClipboard(IEnumerable<string> lines);
    }

    public sealed class ShellService : IShellService
    {
        public bool YesNoMessageBox(string message)
        {
            return MessageBox.Show(message, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public bool? YesNoCancelMessageBox(string message)
        {
            switch (MessageBox.Show(message, string.Empty, MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.No:
                    return false;
                default:
                    return null;
            }
        }

        public string InputBox(string message, string title, string defaultValue = "")
        {
            return Microsoft.VisualBasic.Interaction.InputBox(message, title, defaultValue ?? string.Empty);
        }

        public void ErrorBox(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void PasteToClipboard(IEnumerable<string> lines)
        {
            Clipboard.SetText(string.Join(Environment.NewLine, lines));
        }
    }
}
