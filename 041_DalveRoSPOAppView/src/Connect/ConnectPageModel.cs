/*
 * View model for the connection form, which edits one Session object in place. Each property reads
 * and writes straight through to fSession. Changes to the URL, user name or password also
 * re-announce CanConnect. ConnectCommand passes the session to the callback stored by Initialize.
 * Initialize must run before any property is read, because fSession is null until then.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.View.Connect
{
    internal sealed class ConnectPageModel : BindableBase, IPurgeable
    {
        public ConnectPageModel(INls nls, ISettings settings)
        {
            fSettings = settings;
            Nls = nls.Create("Connect_ConnectPage");
        }

        public void Purge()
        {
            // Releases the session and callback; after this _Connect does nothing.
            fSession = null;
            fConnect = null;
        }

        //--- ConnectPageView ---//

        public void Initialize(Session session, Action<Session> connect)
        {
            // With no existing session a new one is made. Its platform is preset only when the
            // settings fix it.
            if (session == null)
            {
                fSession = new Session();
                if (fSettings.PlatformFixed)
                {
                    fSession.Platform = fSettings.ConnectPlatform;
                }
            }
            else
            {
                fSession = session;
            }
            fConnect = connect;
        }

        public dynamic Nls { get; }

        //--- Web ---//

        public string WebUrl
        {
            get { return fSession.WebUrl; }
            set
            {
                if (fSession.WebUrl != value)
                {
                    fSession.WebUrl = value;
                    OnPropertyChanged(nameof(WebUrl));
                    OnPropertyChanged(nameof(CanConnect));
                }
            }
        }

        //--- Platform ---//

        public string Url => fSession.Url;

        public bool IsInitialized => fSession.IsInitialized;

        /// <summary>
        /// The platform choice is offered only when the settings leave it open and the session is
        /// not yet initialized.
        /// </summary>
        public bool PlatformVisible => !fSettings.PlatformFixed && !IsInitialized;

        public bool IsOnline
        {
            get { return fSession.IsOnline; }
            set
            {
                // Only true writes to the session; false changes nothing, because the paired
                // IsPremise setter carries that choice. Both getters derive from one session flag,
                // so they are always opposite.
                if (value)
                {
                    fSession.Platform = Platform.Online;
                }
                OnPropertyChanged(nameof(IsOnline));
            }
        }

        public bool IsPremise
        {
            get { return !IsOnline; }
            set
            {
                if (value)
                {
                    fSession.Platform = Platform.Premise;
                }
            }
        }

        //--- Credentials ---//

        public string UserName
        {
            get { return fSession.UserName; }
            set
            {
                if (fSession.UserName != value)
                {
                    fSession.UserName = value;
                    OnPropertyChanged(nameof(UserName));
                    OnPropertyChanged(nameof(CanConnect));
                }
            }
        }

        public string Password
        {
            get { return fSession.Password; }
            set
            {
                if (fSession.Password != value)
                {
                    fSession.Password = value;
                    OnPropertyChanged(nameof(Password));
                    OnPropertyChanged(nameof(CanConnect));
                }
            }
        }

        /// <summary>
        /// The order matters: index 0 is Windows and index 1 is form-based, matching
        /// SelectedCredentialType. A new array is built on each read.
        /// </summary>
        public IEnumerable<string> CredentialTypes => new string[]
        {
            Nls.cboCredentialWindows,
            Nls.cboCredentialFormBased
        };

        public int SelectedCredentialType
        {
            get { return fSession.Credential == Credential.Windows ? 0 : 1; }
            set
            {
                // Any value other than 0, for example 1 or -1, maps to form-based credentials.
                Credential credential = (value == 0 ? Credential.Windows : Credential.FormBased);
                if (fSession.Credential != credential)
                {
                    fSession.Credential = credential;
                    OnPropertyChanged(nameof(SelectedCredentialType));
                }
            }
        }

        //--- Error ---//

        public bool CanConnect =>
            fSession.WebUrl.HasValue() && 
            fSession.UserName.HasValue() && 
            fSession.Password.HasValue();

        /// <summary>
        /// Set by the hosting window when a connect attempt reports an error.
        /// </summary>
        public string Error
        {
            get { return fError; }
            set
            {
                if (SetProperty(ref fError, value, nameof(Error)))
                {
                    OnPropertyChanged(nameof(Error));
                }
            }
        }

        //--- Commands ---//

        public ICommand ConnectCommand => new DelegateCommand(_Connect);

        private void _Connect()
        {
            // The null-conditional call makes this a no-op after Purge or before Initialize.
            fConnect?.Invoke(fSession);
        }

        //--- Fields ---//

        private ISettings fSettings;
        private Session fSession;
        private Action<Session> fConnect;
        private string fError;
    }
}
