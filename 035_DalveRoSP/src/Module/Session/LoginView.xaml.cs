/*
 * Code-behind of the login window: it names the view, lists the text elements to preload, binds
 * the authentication-mode combo box to localized choices, picks the first focused field and
 * handles keys on the ready page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.SP.View;
using DalveRo.Wpf.Library.Extension;

namespace DalveRo.SP.Module.Session
{
	internal partial class LoginView : XMetroWindow
	{
		public LoginView()
		{
			InitializeComponent();
		}

		protected override string _ViewNameCore
		{
			get { return "LoginView"; }
		}

		protected override string[] _UxNamesToPreloadCore
		{
			get
			{
				return new[]
				{
					"uxDialogTitle", "uxLoginNameHint", "uxPasswordHint",
					"uxCapsLockInfoHint", "uxLoginHint", "uxRetryLoginHint", "uxCancelText"
				};
			}
		}

		protected override void _InitializeControlsCore()
		{
			base._InitializeControlsCore();

			_InitializeAuthModeItemSourceBinding();
		}

		protected override void _InitializeFocusCore()
		{
			// A prefilled login name sends focus straight to the password; an empty one gets the
			// focus itself.
			UIElement control = string.IsNullOrEmpty(uxLoginName.Text) ? (UIElement)uxLoginName : uxPassword;

			control.Focus();
		}

		/// <summary>
		/// Return runs the login button's command and is marked handled; Caps Lock shows or hides
		/// its hint from Console.CapsLock, read after the key is released.
		/// </summary>
		private void uxLoginReadyPage_OnKeyUp(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
					uxLogin.ExecuteCommand();
					e.Handled = true;
					break;
				case Key.Capital:
					uxCapsLockInfo.Visibility = Console.CapsLock
						? Visibility.Visible
						: Visibility.Collapsed;
					break;
			}
		}

		private void _InitializeAuthModeItemSourceBinding()
		{
			var viewModel = new AuthModeDisplayProvider(L10NService);
			// OneTime suffices because the choices are built once; the combo box shows DisplayName
			// and its selected value is the AuthMode.
			var binding = new Binding
			{
				Source = viewModel.Source,
				Mode = BindingMode.OneTime

			};

			uxAuthMode.DisplayMemberPath = "DisplayName";
			uxAuthMode.SelectedValuePath = "Value";
			uxAuthMode.SetBinding(ItemsControl.ItemsSourceProperty, binding);
		}
	}
}
