using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Connect
{
    /// <summary>
    /// View that authenticates users trying to connect with the Garredex
    /// repository.
    /// </summary>
    internal partial class LoginPage : UserControl, IView<LoginPageModel>
    {
        /// <summary>
        /// Create an instance of LoginPage
        /// </summary>
        /// <param name="vm">Data model</param>
        public LoginPage(LoginPageModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            IsVisibleChanged += LoginPage_IsVisibleChanged;
        }

        /// <summary>
        /// Gets the data model behind the connect view.
        /// </summary>
        public LoginPageModel ViewModel
        {
            get { return DataContext as LoginPageModel; }
        }

        /// <summary>
        /// Handler that is executed when the keyboard has been released
        /// by the user.
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Only the Caps Lock key itself refreshes the hint, so the hint stays hidden until
                // that key is pressed even if Caps Lock is already on.
                case Key.Capital:
                    //Check if the caps-lock is on and notify the user about this
                    lblCapsLock.Visibility = System
                        .Console
                        .CapsLock
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    break;
            }
            // The base call keeps normal key-up routing for every key.
            base.OnKeyUp(e);
        }

        private void pwdPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
                ViewModel.Password = pwdPassword.Password;
        }

        /// <summary>
        /// Set the focus to the proper control.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void LoginPage_IsVisibleChanged(
            object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus goes to the first empty field, so a saved user name sends the cursor to the
            // password, and with both filled Enter logs in.
            if (this.IsVisible)
            {
                // A PasswordBox cannot bind its Password: a stored password is put in the box here,
                // and each edit goes to the model in PasswordChanged.
                if (ViewModel != null && ViewModel.Password.HasValue())
                    pwdPassword.Password = ViewModel.Password;
                //find the first control that doesn't
                //have a value and allow the user to immediately 
                //start typing
                if (!txtUserName.Text.HasValue())
                    txtUserName.BeginFocus();
                else if (!pwdPassword.Password.HasValue())
                    pwdPassword.BeginFocus();
                else
                    btnLogin.BeginFocus();
            }
        }
    }
}
