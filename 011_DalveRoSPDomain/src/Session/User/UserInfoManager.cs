/*
 * Keeps the remembered logins in the user manifest file in step with memory. Loading clears the
 * LoginData and, when the manifest file exists, reads its /UserInfo/LoginData element. Loading
 * runs at construction and again whenever the base class calls _ConfigDataCore.
 * RecordActiveConnection activates the connection's login in memory, then rereads the file,
 * replaces that element's children and saves it. When the manifest file does not exist nothing is
 * written, so the change lives in memory only.
 */
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Session.User {
    internal sealed class UserInfoManager : DataManagerBase, IUserInfoManager {

        #region Construction

        private const string LoginDataPath = "/UserInfo/LoginData";
        private readonly LoginData fLoginData = new LoginData();

        public UserInfoManager(IXLogger logger, Library.IPubSub pubsub, ISpDataConfig spDataConfig)
            : base(logger, pubsub, spDataConfig) {
            _Load();
        }

        #endregion

        #region IUserInfoManager Members

        public LoginDataItem FindActiveLoginData(string siteLocation) {
            return fLoginData.FindActiveLoginData(siteLocation);
        }

        public void RecordActiveConnection(ConnectionInfo connectionInfo) {
            _RecordConnection(connectionInfo);
            _SaveManifest();
        }

        #endregion

        #region Overrides

        protected override void _ConfigDataCore() {
            _Load();
        }

        #endregion

        private bool _ManifestExists {
            get { return System.IO.File.Exists(_UserManifest); }
        }

        private string _UserManifest {
            get { return _SpDataConfig.UserManifest; }
        }

        private void _Reset() {
            fLoginData.Reset();
        }

        private void _Load() {
            _Reset();
            // Resetting before loading keeps a reload from appending the same logins a second
            // time.
            if (_ManifestExists) { _LoadManifest(); }
        }

        private void _LoadManifest() {
            var xDoc = _UserManifest.LoadXml(_Logger);
            // An unreadable manifest yields null and leaves the login list empty.
            if (xDoc != null) {
                fLoginData.Load(LoginDataPath.FindElementIn(xDoc));
            }
        }

        private void _RecordConnection(ConnectionInfo connectionInfo) {
            fLoginData.Activate(connectionInfo.SiteLocation, connectionInfo.UserInfo);
        }

        private void _SaveManifest() {
            if (!_ManifestExists) { return; }
            // The file is reread rather than kept open so that everything outside the LoginData
            // element is preserved as it currently is on disk.
            var xDoc = _UserManifest.LoadXml(_Logger);
            if (xDoc != null) {
                fLoginData.Save(LoginDataPath.FindElementIn(xDoc));
                xDoc.Save(_UserManifest);
            }
        }
    }
}
