/*
 * Wires a popup text box: opening focuses it, Return pushes its text to the binding source and
 * closes, Escape closes without pushing, and closing clears the text and returns focus to the
 * optional control. Closing is done only by unchecking the toggle button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace DalveRo.SP.View
{
	internal sealed class PopupTextBoxHandler
	{
		private readonly TextBox fTextBox;
		private readonly ToggleButton fButton;
		private readonly Control fControl;

		public PopupTextBoxHandler(TextBox textBox, ToggleButton button, Control control = null)
		{
			fTextBox = textBox;
			fButton = button;
			fControl = control;
		}

		public void OnPopupOpened(object sender, EventArgs e)
		{
			fTextBox.Focus();
		}

		public void OnPopupPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				_CommitText();
				_ClosePopup();
				e.Handled = true;				
			}
			else if(e.Key == Key.Escape)
			{
				_ClosePopup();
				e.Handled = true;
			}
		}

		public void OnPopupClosed(object sender, EventArgs e)
		{
			// Clearing after the commit means Escape discards typed text and the next opening
			// starts empty.
			fTextBox.Clear();

			if (fControl != null)
			{
				fControl.Focus();
			}
		}
		
		private void _CommitText()
		{
			// Without a binding on Text nothing is committed.
			var expr =  BindingOperations.GetBindingExpression(fTextBox, TextBox.TextProperty);

			if (expr != null)
			{
				expr.UpdateSource();
			}
		}

		private void _ClosePopup()
		{
			fButton.IsChecked = false;
		}
	}
}
