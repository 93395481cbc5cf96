using DalveRo.Kit.Wpf.Controls;
// DalveRo.SPO.App.View/Settings/ConnectView.xaml.cs

using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalveRo.SPO.App.View.Settings
{
	/// <summary>
	/// Represents the view provider for view RS0013.
	/// </summary>
	internal partial class ConnectView : UserControl
	{
		/// <summary>
		/// Initializes a new ConnectView.
		/// </summary>
		public ConnectView()
		{
			// Builds the platform label and combo box declared in the XAML.
			InitializeComponent();
		}
	}
	/// <summary>
	/// Represents the view provider for view RS0022.
	/// </summary>
	internal partial class CreateView : UserControl
	{
		/// <summary>
		/// Initializes a new CreateView.
		/// </summary>
		public CreateView()
		{
			InitializeComponent();
		}



		/// <summary>
		/// Filters typed text before the TextBox sees it, so only a single digit 0 to 9 gets
		/// through. A value like "12" cannot come from one keystroke, but pasted text is not
		/// filtered here.
		/// </summary>
		private void txtCreateRecentItemsMax_PreviewTextInput(Object sender, TextCompositionEventArgs e)
		{
			Int32 myMaximum;

			if (Int32.TryParse(e.Text, out myMaximum))
			{
				// Set Handled to true to mark the parsed event as handled,
				// and prevent the TextBox from receiving it.

				e.Handled = ((myMaximum < 0) || (9 < myMaximum));
			}
			else
			{
				// Non-numeric input such as letters, signs or spaces is always swallowed, so the
				// box never receives text that fails to parse as a number.
				e.Handled = true;
			}
		}
	}

	/// <summary>
	/// Represents the view provider for view RS0023.
	/// </summary>
	internal partial class DragDropView : UserControl
	{
		/// <summary>
		/// Initializes a new DragDropView.
		/// </summary>
		public DragDropView()
		{
			InitializeComponent();
		}
	}

	/// <summary>
	/// Represents the view provider for view RS0024.
	/// </summary>
	internal partial class LinkingView : UserControl
	{
		/// <summary>
		/// Initializes a new LinkingView.
		/// </summary>
		public LinkingView()
		{
			InitializeComponent();
		}
	}
	/// <summary>
	/// Represents the view provider for view RS0025.
	/// </summary>
	internal partial class LoggingView : UserControl
	{
		/// <summary>
		/// Initializes a new LoggingView.
		/// </summary>
		public LoggingView()
		{
			InitializeComponent();
		}
	}
}
