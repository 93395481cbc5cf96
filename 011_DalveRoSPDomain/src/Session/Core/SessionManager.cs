/*
 * Keeps the session's active connection. Login passes the request to the data provider, and the
 * response handler sets the connection and publishes login events; logout and reset events clear
 * it. Other code asks it whether a site needs a login, for absolute URLs, and, through
 * QueryLocationRequestedEvent, for escaped URLs built on the connection's host location.
 */
using System;
using System.Linq;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data;
using DalveRo.SP.Domain.Message;
using DalveRo.SP.Domain.Session;
using DalveRo.SP.Domain.Session.User;
using DalveRo.Library;
using DalveRo.Library.Log;

namespace DalveRo.SP.Domain.Session.Core {
  internal sealed class SessionManager : DomainManagerBase, ISessionManager {
    private readonly IUserInfoManager  fUserManager;
    private readonly ISpDataProvider   fDataProvider;

    public SessionManager(
        IXLogger logger,
        IPubSub pubsub,
        IUserInfoManager userManager,
        ISpDataProvider dataProvider) :
      base(logger, pubsub) {
      fUserManager  = userManager;
      fDataProvider = dataProvider;
      _SubscribeEvents();
    }

    public ConnectionInfo ActiveConnection { get; private set; }

    #region ISessionManager Members

    /// <summary>
    /// True when there is no connection, or the connection is for a different site location.
    /// </summary>
    public Boolean IsLoginRequired(String siteLocation) {
      return (ActiveConnection == null) || !ActiveConnection.MatchSiteLocation(siteLocation);
    }

    public IUserInfo FindActiveUserInfo(String siteLocation) {
      var loginData = fUserManager.FindActiveLoginData(siteLocation);
      return _CreateUserInfo(loginData);
    }

    public void Login(ILoginRequest loginRequest) {
      fDataProvider.Login(loginRequest, _HandleLoginResponse);
    }

    /// <summary>
    /// Returns an empty string, not null, while no connection is active.
    /// </summary>
    public String ToAbsoluteUrl(String relativeUrl) {
      return ActiveConnection != null ? ActiveConnection.ToAbsoluteUrl(relativeUrl) : String.Empty;
    }

    #endregion

    private void _HandleLoginResponse(ILoginResponse response) {
      // LoginExecutedEvent is published for every response, including cancelled ones. A cancel
      // then returns with no failure event and leaves ActiveConnection unchanged.
      _RaiseEvent(new LoginExecutedEvent());

      if (response.ActionResult == Library.Work.ActionResult.Cancelled)
        return;

      if (response.HasError)
        _RaiseEvent(new LoginFailedEvent(response.Exception));
      else
        _OnLoginComplete(response);
    }

    private void _OnLoginComplete(ILoginResponse response) {
      // The connection is set before the events are raised, so handlers of SiteFetchedEvent and
      // LoginCompletedEvent can read it.
      ActiveConnection = response.ConnectionInfo;
      fUserManager.RecordActiveConnection(ActiveConnection);
      _RaiseEvent(new SiteFetchedEvent(response.RootWeb));
      _RaiseEvent(new LoginCompletedEvent(ActiveConnection));
    }

    private void _OnQueryLocationRequested(QueryLocationRequestedEvent evt) {
      if (ActiveConnection != null) {
        var hostLocation = ActiveConnection.HostLocation;
        // Each path is appended to HostLocation as it stands, with no separator added, and then
        // escaped. With no connection, UrlLocations is left unset.
        evt.UrlLocations = evt.Paths.Select(p => Uri.EscapeUriString(hostLocation + p));
      }
    }

    private void _OnLogoutRequested(LogoutRequestedEvent evt) {
      ActiveConnection = null;
    }

    private void _OnResetRequested(ResetRequestedEvent evt) {
      ActiveConnection = null;
    }

    private void _SubscribeEvents() {
      _PubSub.Subscribe<QueryLocationRequestedEvent>(_OnQueryLocationRequested);
      _PubSub.Subscribe<LogoutRequestedEvent>(_OnLogoutRequested);
      _PubSub.Subscribe<ResetRequestedEvent>(_OnResetRequested);
    }

    /// <summary>
    /// Builds user info with an empty password. Returns null for a null item or for any AuthMode
    /// other than CAML and Web.
    /// </summary>
    private static IUserInfo _CreateUserInfo(LoginDataItem item) {
      if (item != null) {
        switch (item.AuthMode) {
          case AuthMode.CAML:
          return new CredentialInfo(item.LoginName, String.Empty);
          case AuthMode.Web:
          return new FormAuthInfo(item.LoginName, String.Empty);
        }
      }

      return null;
    }
  }
}
