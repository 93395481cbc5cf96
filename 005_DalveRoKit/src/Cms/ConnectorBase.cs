/*
 * A base class that lists connector operations as virtual members, so a subclass overrides only
 * the ones it supports. Each member throws NotImplementedException unless it is overridden. The
 * exceptions are three chooser overloads, which forward to ShowChooserWithContextEx. A caller that
 * reaches a member left as is gets that exception when the call runs, not a compile error. Many
 * results are typed object or int, so their shape is decided by the overriding class.
 */
using System;

namespace DalveRo.Kit.Cms
{
    /// <summary>
    /// TConnector appears only as the return type of Configure; nothing in this class constrains or
    /// creates it.
    /// </summary>
    public class ConnectorBase<TConnector>
    {
        /// <summary>
        /// Activate and Deactivate return bool and, like the other members here, throw for any call
        /// unless a subclass overrides them.
        /// </summary>
        public virtual bool Activate() => throw new NotImplementedException();
        /// <summary>
        /// The base class has no IConnectable of its own to return, so this throws until it is
        /// overridden.
        /// </summary>
        public virtual IConnectable AsConnectable() => throw new NotImplementedException();
        public virtual bool CanRecoverFromPseudoLocator(object pseudoLocator) => throw new NotImplementedException();
        public virtual int CanRetrieveResource(String resouceId) => throw new NotImplementedException();
        /// <summary>
        /// Configure returns a TConnector, so an override can hand back the configured instance
        /// typed as the subclass.
        /// </summary>
        public virtual TConnector Configure(String instanceLocation, String configLocation, String privateData) => throw new NotImplementedException();
        public virtual bool ConfigureAdapter(String configLocation) => throw new NotImplementedException();
        public virtual object ConvertDocResourceIdIntoResourceLocator(String resourceId, String documentResourceId) => throw new NotImplementedException();
        public virtual object ConvertLocator(String resourceId, bool isSymbolic, String versionName) => throw new NotImplementedException();
        public virtual bool Deactivate() => throw new NotImplementedException();
        /// <summary>
        /// DoAction takes and returns a single string, so the layout of its arguments is left to
        /// the override and its callers.
        /// </summary>
        public virtual String DoAction(String args) => throw new NotImplementedException();
        public virtual String DoCheckIn(String resourceId, bool keepLock) => throw new NotImplementedException();
        public virtual String DoCheckOut(String resourceId, bool getLatest) => throw new NotImplementedException();
        public virtual int DoesResourceExistOffline(String resourceId) => throw new NotImplementedException();
        public virtual String DoFetch(String resourceId, bool getLatest, bool getDependents) => throw new NotImplementedException();
        public virtual String DoImport(String filepath, object mimeTypes, object roles, String resourceId, string hint) => throw new NotImplementedException();
        public virtual object GetAcceptingAddressingForms() => throw new NotImplementedException();
        public virtual int GetAdapterInstanceId() => throw new NotImplementedException();
        public virtual object GetAllSymbolicNames() => throw new NotImplementedException();
        public virtual object GetAvailableVersions(String resourceId) => throw new NotImplementedException();
        public virtual String GetCachedFilePath(String resourceId, bool openForEdit) => throw new NotImplementedException();
        public virtual String GetChronicleResourceId(String resourceId) => throw new NotImplementedException();
        /// <summary>
        /// GetData is keyed by a long task value with loosely typed args; the base class defines no
        /// task values of its own.
        /// </summary>
        public virtual object GetData(long task, object args) => throw new NotImplementedException();        
        public virtual object GetExportingAddressingForms() => throw new NotImplementedException();
        public virtual object GetGenericInfo(String resourceId) => throw new NotImplementedException();
        public virtual String GetLastChangeTime(String resourceId) => throw new NotImplementedException();
        /// <summary>
        /// GetLastErrorCode takes no arguments, so whatever it reports must come from state that
        /// the overriding connector keeps between calls.
        /// </summary>
        public virtual int GetLastErrorCode() => throw new NotImplementedException();
        public virtual String GetLatestResourceId(String resourceId) => throw new NotImplementedException();
        public virtual String GetLockingAccount(String resourceId) => throw new NotImplementedException();
        public virtual int GetLockStatus(String resourceId) => throw new NotImplementedException();
        public virtual int GetLoginStatus() => throw new NotImplementedException();
        public virtual object GetRepositoryAddressType(String resourceId, String documentResourceId) => throw new NotImplementedException();
        public virtual String GetResourceMimeType(String resourceId) => throw new NotImplementedException();
        public virtual String GetResourceName(String resourceId) => throw new NotImplementedException();
        public virtual object GetResourceRepositoryAddressType(String resourceId) => throw new NotImplementedException();
        public virtual object GetResourceRoles(String resourceId) => throw new NotImplementedException();
        public virtual int GetValidityStatus(String resourceId) => throw new NotImplementedException();
        public virtual String InternalizeResourceId(String resourceId, String documentResourceId) => throw new NotImplementedException();
        public virtual bool IsLatest(String resourceId) => throw new NotImplementedException();
        public virtual object LastErrorExplanation(string languageTag) => throw new NotImplementedException();
        /// <summary>
        /// Login returns an int rather than a bool; the base throws for any input, including null
        /// names or passwords.
        /// </summary>
        public virtual int Login(String userName, String password) => throw new NotImplementedException();
        public virtual void Logout() => throw new NotImplementedException();
        public virtual object NewResource(object resource, String suggestedId, String contextDocumentId) => throw new NotImplementedException();
        public virtual String NormalizeToDocResourceId(String resourceId) => throw new NotImplementedException();
        public virtual object PrepareToOpenResource(object resourceLocator, bool getLatest, bool fetch, long openFor) => throw new NotImplementedException();
        public virtual bool Reconfig(String configLocation) => throw new NotImplementedException();
        public virtual object RecoverLocatorFromPseudoLocator(object pseudoLocator) => throw new NotImplementedException();
        public virtual String RevertCheckOut(String resourceId) => throw new NotImplementedException();
        public virtual void SetAdapterInstanceId(int adapterInstanceId) => throw new NotImplementedException();
        public virtual void SetCoreInstance(object core) => throw new NotImplementedException();
        /// <summary>
        /// ShowChooser passes null for both hint arguments, so ShowChooser(1, m, r, true) calls
        /// ShowChooserEx(1, m, r, true, null, null). Because both are virtual, overriding
        /// ShowChooserEx also changes what ShowChooser does.
        /// </summary>
        public virtual object ShowChooser(long task, object mimeTypes, object resourceRoles, bool multipleSelection) => ShowChooserEx(task, mimeTypes, resourceRoles, multipleSelection, null, null);
        /// <summary>
        /// ShowChooserEx inserts a null document id before the hints, so ShowChooserEx(1, m, r,
        /// true, "h", loc) becomes ShowChooserWithContextEx(1, m, r, true, null, "h", loc).
        /// </summary>
        public virtual object ShowChooserEx(long task, object mimeTypes, object resourceRoles, bool multipleSelection, String hintString, object hintLocator) => ShowChooserWithContextEx(task, mimeTypes, resourceRoles, multipleSelection, null, hintString, hintLocator);
        /// <summary>
        /// ShowChooserWithContext keeps the document id but nulls both hints, calling
        /// ShowChooserWithContextEx(task, m, r, flag, docId, null, null).
        /// </summary>
        public virtual object ShowChooserWithContext(long task, object mimeTypes, object resourceRoles, bool multipleSelection, String documentResourceId) => ShowChooserWithContextEx(task, mimeTypes, resourceRoles, multipleSelection, documentResourceId, null, null);
        /// <summary>
        /// Unless an intermediate overload is overridden, every chooser overload ends here, so
        /// overriding this one method makes all four work; left as is, each of them throws
        /// NotImplementedException.
        /// </summary>
        public virtual object ShowChooserWithContextEx(long task, object mimeTypes, object resourceRoles, bool multipleSelection, String documentResourceId, String hintString, object hintLocator) => throw new NotImplementedException();
        public virtual void ShowDocumentProperties(string resourceId) => throw new NotImplementedException();
        public virtual void ShutDown() => throw new NotImplementedException();
        public virtual void SynchronizeRepository() => throw new NotImplementedException();
        /// <summary>
        /// TranslateAddressingForm and TranslateResource share the crclIdentifier argument; the
        /// base gives it no range or meaning.
        /// </summary>
        public virtual String TranslateAddressingForm(String resourceId, int crclIdentifier) => throw new NotImplementedException();
        public virtual object TranslateResource(String resourceId, int crclIdentifier) => throw new NotImplementedException();
    }
}
