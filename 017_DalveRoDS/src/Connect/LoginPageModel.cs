/*
 * Backs the docbase login page. It holds connection fields and credentials and recomputes CanLogin
 * whenever the user name, password or repository changes. The refresh and login buttons are
 * forwarded to the Refresh and Login delegates set by its owner. Initialize fills the fields from
 * stored docbase data, the login command passes a dynamic snapshot of all fields, and Purge clears
 * both delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Query.Docbase;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Connect
{
  internal sealed class LoginPageModel : BindableBase, IPurgeable
  {
    public LoginPageModel( INls nls )
    {
      _Initialize( nls );
      _InitializeCommands();
    }

    public void Purge()
    {
      Refresh = null;
      Login = null;
    }

    public object Nls { get; private set; }

    /// <summary>
    /// Only user name, password and repository feed CanLogin; the domain and the other fields do
    /// not.
    /// </summary>
    public string UserName
    {
      get { return fUserName; }
      set
      {
        if( SetProperty( ref fUserName, value, "UserName" ) )
        {
          OnPropertyChanged( () => UserName );
          _Update();
        }
      }
    }

    public string Password
    {
      get { return fPassword; }
      set
      {
        if( SetProperty( ref fPassword, value, "Password" ) )
        {
          OnPropertyChanged( () => Password );
          _Update();
        }
      }
    }

    public string RepoName
    {
      get { return fRepoName; }
      set
      {
        if( SetProperty( ref fRepoName, value, "RepoName" ) )
        {
          OnPropertyChanged( () => RepoName );
          _Update();
        }
      }
    }

    public IEnumerable<string> RepoNames
    {
      get { return fRepoNames; }
      set { if( SetProperty( ref fRepoNames, value, "RepoNames" ) ) OnPropertyChanged( () => RepoNames ); }
    }

    public bool AutoLogin
    {
      get { return fAutoLogin; }
      set { if( SetProperty( ref fAutoLogin, value, "AutoLogin" ) ) OnPropertyChanged( () => AutoLogin ); }
    }

    public string Domain
    {
      get { return fDomain; }
      set { if( SetProperty( ref fDomain, value, "Domain" ) ) OnPropertyChanged( () => Domain ); }
    }

    public string Error
    {
      get { return fError; }
      set { if( SetProperty( ref fError, value, "Error" ) ) OnPropertyChanged( () => Error ); }
    }

    public bool CanLogin
    {
      get { return fCanLogin; }
      set { if( SetProperty( ref fCanLogin, value, "CanLogin" ) ) OnPropertyChanged( () => CanLogin ); }
    }

    public ICommand RefreshCommand { get; private set; }
    public ICommand LoginCommand { get; private set; }
    public string Location { get; set; }
    public string Docbroker { get; set; }
    public string HostName { get; set; }
    /// <summary>
    /// Derived on each read; it raises no change notification of its own.
    /// </summary>
    public bool Disconnected { get { return !RepoName.HasValue(); } }

    /// <summary>
    /// Setting the credential fields through their properties runs _Update, so CanLogin matches the
    /// loaded data. The stored password goes through Base64Decode first, and AutoLogin is switched
    /// on exactly when the decoded password is non-empty, which is why Password is assigned before
    /// AutoLogin.
    /// </summary>
    public void Initialize( IDocbaseData data )
    {
      Location = data.Location;
      Docbroker = data.DocBroker;
      HostName = data.HostName;
      UserName = data.UserName;
      Password = data.Password.Base64Decode();
      RepoName = data.RepoName;
      Domain = data.Domain;
      RepoNames = data.RepoNames;
      AutoLogin = Password.HasValue();
    }

    /// <summary>
    /// Must be assigned before the commands run, since the commands call them directly; Purge sets
    /// both to null.
    /// </summary>
    public Action<string> Refresh { get; set; }
    public Action<dynamic> Login { get; set; }

    private string fUserName = string.Empty;
    private string fPassword = string.Empty;
    private string fRepoName = string.Empty;
    private string fDomain = string.Empty;
    private IEnumerable<string> fRepoNames = new string[0];
    private bool fAutoLogin;
    private string fError;
    private bool fCanLogin;

    /// <summary>
    /// A fresh snapshot is built on each read, so the login handler sees the values as they are
    /// when the command runs.
    /// </summary>
    private dynamic _Data
    {
      get { return new { Location, Docbroker, HostName, UserName, Password, RepoName, Domain, AutoLogin, RepoNames }.ToDynamic(); }
    }

    private void _Initialize( INls nls )
    {
      Func<string, string> t = _T(nls);
      Nls = new { UserName = t( "lblUserName" ), Password = t( "lblPassword" ), Repository = t( "lblRepository" ), Options = t( "hdrOptions" ), AutoLogin = t( "chkAutoLogin" ), Domain = t( "lblDomain" ), RefreshTT = t( "btnRefreshTT" ), Login = t( "btnLogin" ), CapsLock = t("lblCapsLock") };
    }

    private void _InitializeCommands()
    {
      RefreshCommand = new DelegateCommand( () => Refresh( Location ) );
      LoginCommand = new DelegateCommand( () => Login( _Data ) );
    }

    private Func<string, string> _T( INls nls )
    {
      // For example "btnLogin" reads the key "ConnectDocbase_LoginPage.btnLogin".
      return name => nls[ "ConnectDocbase_LoginPage." + name ];
    }

    private void _Update()
    {
      // For example user "a", password "b" and an empty repository give false; filling in the
      // repository makes it true.
      CanLogin = fUserName.HasValue() && fPassword.HasValue() && fRepoName.HasValue();
    }
  }
}
