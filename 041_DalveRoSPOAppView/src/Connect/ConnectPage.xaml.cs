using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;

using DalveRo.SPO.Domain;


namespace DalveRo.SPO.App.View.Connect {
	partial class ConnectPage : UserControl {
		public ConnectPage() {
			InitializeComponent();

			Loaded += _Loaded;
		}
		
		void _Loaded(object sender, RoutedEventArgs e) {
			// Unhook so the initial focus is set only on the first load, not each time the control
			// is reloaded.
			Loaded -= _Loaded;

			// A PasswordBox cannot bind its Password, so a password the session already holds is
			// put in the box here and every edit is handed to the model in PasswordChanged.
			if (DataContext is ConnectPageModel model && model.Password.HasValue()) {
				pwdPassword.Password = model.Password;
			}
			
			// Setup initial focus
			if (!txtWebUrl.Text.HasValue()) {
				txtWebUrl.BeginFocus();
			} else if (lblError.Text.HasValue()) {
				// earlier failure
				txtUserName.BeginFocus();
			} else if (!txtUserName.Text.HasValue()) {
				txtUserName.BeginFocus();
			} else if (!pwdPassword.Password.HasValue()) {
				pwdPassword.BeginFocus();
			}
		}
		
		
		void pwdPassword_PasswordChanged(object sender, RoutedEventArgs e) {
			if (DataContext is ConnectPageModel model) {
				model.Password = pwdPassword.Password;
			}
		}
		
		
		/*
		 * Caps Lock 
		 */
		protected override void OnKeyUp(KeyEventArgs e) {

			// The hint updates only when Caps Lock itself is released.
			if (e.Key == Key.Capital) {
				lblCapsLock.Visibility = System.Console.CapsLock ? Visibility.Visible : Visibility.Collapsed;
			}

			base.OnKeyUp(e);
		}
	}
}
