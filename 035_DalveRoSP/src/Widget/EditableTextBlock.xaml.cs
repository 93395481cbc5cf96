/*
 * A text block that can switch into an editing text box and back. Entering edit mode saves the
 * current Text. Return or losing focus commits and raises the bubbling TextUpdated event, while
 * Escape leaves edit mode and restores the saved text. Edit mode can only be set or reported as on
 * while IsEditable is true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.SP.Widget
{
	/// <summary>
	/// Interaction logic for EditableTextBlock.xaml
	/// </summary>
	public partial class EditableTextBlock : UserControl
	{
		public EditableTextBlock()
		{
			// Any exception from loading the XAML is swallowed, so the control is still
			// constructed even if its content failed to load.
			try
			{
				InitializeComponent();
			}
			catch( Exception )
			{ // Intentional; hotfix for non-Metro EditableTextBlock issue
			}
		}

		#region Event
		
		public event RoutedEventHandler	TextUpdated
		{
			add { AddHandler(TextUpdatedEvent, value); }
			remove { RemoveHandler(TextUpdatedEvent, value); }
		}

		#endregion
		#region Dependency property

		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock), new PropertyMetadata(""));
		public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(true));
		public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));
		public static readonly DependencyProperty TextFormatProperty = DependencyProperty.Register("TextFormat", typeof(string), typeof(EditableTextBlock), new PropertyMetadata("{0}"));

		public static readonly RoutedEvent TextUpdatedEvent = EventManager.RegisterRoutedEvent("TextUpdated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EditableTextBlock));

		public String	Text
		{
			get { return (String)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public bool	IsEditable
		{
			get { return (bool)GetValue(IsEditableProperty); }
			set { SetValue(IsEditableProperty, value); }
		}
		/// <summary>
		/// WPF bindings and styles set IsInEditModeProperty directly and bypass this wrapper. The
		/// IsEditable check and the fOldText snapshot only happen when code sets the property.
		/// </summary>
		public bool	IsInEditMode
		{
			get { return this.IsEditable && (bool)GetValue(IsInEditModeProperty); }
			set
			{
				if (this.IsEditable)
				{
					if (value)
					{
						this.fOldText = this.Text;
					}
					SetValue(IsInEditModeProperty, value);
				}
			}
		}
		public String	TextFormat
		{
			get { return (String)GetValue(TextFormatProperty); }
			// A null or empty format falls back to "{0}" here, but a binding also skips this
			// wrapper.
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					value = "{0}";
				}
				SetValue(TextFormatProperty, value);
			}
		}
		/// <summary>
		/// For example, TextFormat "Name: {0}" with Text "abc" gives "Name: abc". The value is
		/// computed on each read and raises no change notification.
		/// </summary>
		public String	FormattedText
		{
			get { return string.Format(TextFormat, Text); }
		}
		
		#endregion
		#region Private methods

		private void TextBox_Loaded(object sender, RoutedEventArgs e)
		{
			TextBox lSource = sender as TextBox;
			if (lSource != null)
			{
				lSource.Focus();
				lSource.SelectAll();
			}
		}

		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{ // Commit
			_CommitUpdate();
		}
		
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				_CommitUpdate();
				e.Handled = true;
			}
			else if (e.Key == Key.Escape)
			{
				_CancelUpdate();
				e.Handled = true;
			}
		}
		
		private void _CommitUpdate()
		{
			// This check keeps TextUpdated from firing twice when Return commits and the text box
			// then loses focus.
			if (IsInEditMode)
			{
				IsInEditMode = false;

				//Raise TextUpdated event to notify parent about data having changed
				RaiseEvent(new RoutedEventArgs(TextUpdatedEvent));
			}
		}
		
		private void _CancelUpdate()
		{
			IsInEditMode = false;
			Text = fOldText;
		}
		
		private string fOldText;
		
		#endregion

	}
}
