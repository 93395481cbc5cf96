/*
 * An input control that edits Text through a popup containing the uxText text box. A
 * PopupTextBoxHandler created in the constructor receives the popup's opened, key and closed
 * events, which the public handlers forward to it. In this code, only the Return key copies uxText
 * into Text. Cancel clears uxTextInput's IsChecked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.SP.View;

namespace DalveRo.SP.Widget
{
	internal partial class TextInputControl : UserControl
	{
		public static readonly DependencyProperty DisplayProperty = DependencyProperty.Register("Display", typeof(string), typeof(TextInputControl), new PropertyMetadata(""));
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextInputControl), new PropertyMetadata(""));
		public static readonly DependencyProperty TextHintProperty = DependencyProperty.Register("TextHint", typeof(string), typeof(TextInputControl), new PropertyMetadata(""));
		public static readonly DependencyProperty DisplayHintProperty = DependencyProperty.Register("DisplayHint", typeof(string), typeof(TextInputControl), new PropertyMetadata(""));

		public TextInputControl()
		{
			// InitializeComponent must run first, because it creates uxText and uxTextInput, which
			// are passed to the handler.
			InitializeComponent();

			fPopupHandler = new PopupTextBoxHandler( uxText ,uxTextInput, null );
		}

		private readonly PopupTextBoxHandler fPopupHandler;

		#region Properties
		
		public string	Display
		{
			get { return (string)GetValue(DisplayProperty); }
			set { SetValue(DisplayProperty, value); }
		}

		public string	Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		
		public string	TextHint
		{
			get { return (string)GetValue(TextHintProperty); }
			set { SetValue(TextHintProperty, value); }
		}
		
		public string DisplayHint
		{
			get { return (string)GetValue(DisplayHintProperty); }
			set { SetValue(DisplayHintProperty, value); }
		}

		#endregion
		#region Event handlers

		public void Cancel()
		{
			uxTextInput.IsChecked = false;
		}

		public void	OnTextInputPopupOpened( object aSender, EventArgs aEventArgs )
		{
			fPopupHandler.OnPopupOpened( aSender, aEventArgs );
		}
		public void OnTextInputPopupPreviewKeyDown(object aSender, KeyEventArgs args )
		{
			// Text is copied before the handler sees the key, so the value is committed even if
			// the handler closes the popup on Return.
			if( args.Key == Key.Return )
			{
				Text = uxText.Text;
			}
			fPopupHandler.OnPopupPreviewKeyDown( aSender, args );
		}

		public void OnTextInputPopupClosed( object aSender, EventArgs aEventArgs )
		{
			fPopupHandler.OnPopupClosed( aSender, aEventArgs );
		}

		#endregion
	}
}
