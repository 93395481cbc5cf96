/*
 * Declares the COM-visible dual interface through which a host drives a connector. It covers
 * configuration, activation and shutdown, check-in and check-out, resource-id translation and
 * versions, resource metadata, chooser dialogs, login and error reporting. Each member carries a
 * fixed dispatch id, and the ids are grouped in blocks spaced twenty apart by topic. Loosely typed
 * parameters and results are object values marshalled as COM VARIANTs. Because the interface is
 * dual, it can be called through the vtable or late-bound through IDispatch by id.
 */
using System.Runtime.InteropServices;
using DalveRo.DS.Common;

namespace DalveRo.DS.Connector {
    ///<summary>Represents the interface a connector implemenation must implement. Corresponds to DalveRo's CDataServerProvider interface</summary>
    [ComVisible(true), Guid("D20717F7-0D48-4186-9C78-2851FC2CF965"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IConnector {
        /// <summary>
        /// Configure returns an IConnector rather than a success flag, so the caller gets a
        /// connector reference back from configuration. The two configuration calls that follow
        /// report success as a bool. Late-bound callers resolve every member by its DispId, so
        /// changing an existing id breaks callers that bind by that number.
        /// </summary>
        [DispId(00)] IConnector Configure (string instanceLocation, string configLocation, string privateData);
        [DispId(01)] bool ConfigureAdapter (string configLocation);
        [DispId(02)] bool Reconfig (string configLocation);

        /// <summary>
        /// Lifecycle members. The adapter instance id is a plain int that the host sets and reads
        /// back, and the core is passed as an untyped object.
        /// </summary>
        [DispId(20)] void SetAdapterInstanceId (int adapterInstanceId);
        [DispId(21)] int GetAdapterInstanceId ();
        [DispId(22)] void SetCoreInstance (object core);
        [DispId(23)] bool Activate ();
        [DispId(24)] bool Deactivate ();
        [DispId(25)] void ShutDown();

        /// <summary>
        /// Repository operations keyed by a resource id string. Most of them return a string, while
        /// lock status comes back as an int code.
        /// </summary>
        [DispId(40)] string DoCheckIn (string resourceId, bool keepLock);
        [DispId(41)] string DoCheckOut (string resourceId, bool getLatest);
        [DispId(42)] string DoFetch (string resourceId, bool getLatest, bool getDependents);
        [DispId(43)] string GetLockingAccount (string resourceId);
        [DispId(44)] int GetLockStatus (string resourceId);
        [DispId(45)] string RevertCheckOut (string resourceId);
        [DispId(46)] void SynchronizeRepository ();
        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT. This lets the host
        /// pass arrays or scalars for the mime types and roles.
        /// </summary>
        [DispId(47)] string DoImport (string filepath, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object roles, string resourceId, string hint);

        /// <summary>
        /// These three queries return a C# long, which is a 64-bit integer on the COM side, unlike
        /// the 32-bit int used by GetLockStatus.
        /// </summary>
        [DispId(60)] long CanRetrieveResource (string resouceId);
        [DispId(61)] long DoesResourceExistOffline (string resourceId);
        [DispId(62)] long GetValidityStatus (string resourceId);

        /// <summary>
        /// Addressing members. Several of them take a document resource id as context, and the
        /// Struct-marshalled results reach the host as VARIANTs.
        /// </summary>
        [DispId(80)] [return: MarshalAs(UnmanagedType.Struct)] object ConvertDocResourceIdIntoResourceLocator (string resourceId, string documentResourceId);
        [DispId(81)] string InternalizeResourceId (string resourceId, string documentResourceId);
        [DispId(82)] [return: MarshalAs(UnmanagedType.Struct)] object GetAcceptingAddressingForms ();
        [DispId(83)] [return: MarshalAs(UnmanagedType.Struct)] object GetExportingAddressingForms ();
        [DispId(84)][return: MarshalAs(UnmanagedType.Struct)] object NewResource([MarshalAs(UnmanagedType.Struct)] object resource, string suggestedId, string contextDocumentId);
        /// <summary>
        /// The int crclIdentifier selects the target form. TranslateAddressingForm returns a
        /// string, whereas TranslateResource returns a VARIANT.
        /// </summary>
        [DispId(85)] string TranslateAddressingForm (string resourceId, int crclIdentifier);
        [DispId(86)][return: MarshalAs(UnmanagedType.Struct)] object TranslateResource (string resourceId, int crclIdentifier);
        [DispId(87)] string NormalizeToDocResourceId (string resourceId);
        [DispId(88)] string GetLatestResourceId (string resourceId);
        [DispId(89)] string GetChronicleResourceId (string resourceId);

        /// <summary>
        /// Version members. ConvertLocator takes an isSymbolic flag alongside a version name.
        /// </summary>
        [DispId(100)][return: MarshalAs(UnmanagedType.Struct)] object ConvertLocator (string resourceId, bool isSymbolic, string versionName);
        [DispId(101)][return: MarshalAs(UnmanagedType.Struct)] object GetAllSymbolicNames ();
        [DispId(102)][return: MarshalAs(UnmanagedType.Struct)] object GetAvailableVersions (string resourceId);
        [DispId(103)][return: MarshalAs(UnmanagedType.Struct)] object GetRepositoryAddressType (string resourceId, string documentResourceId);
        [DispId(104)][return: MarshalAs(UnmanagedType.Struct)] object GetResourceRepositoryAddressType (string resourceId);
        [DispId(105)] bool IsLatest (string resourceId);

        [DispId(120)][return: MarshalAs(UnmanagedType.Struct)] object GetGenericInfo (string resourceId);
        [DispId(121)] string GetLastChangeTime (string resourceId);
        [DispId(122)] string GetResourceMimeType (string resourceId);
        [DispId(123)] string GetResourceName (string resourceId);
        [DispId(124)][return: MarshalAs(UnmanagedType.Struct)] object GetResourceRoles (string resourceId);

        /// <summary>
        /// The four chooser variants share a task code, mime type and role filters, and a
        /// multiple-selection flag. They add, in turn, a hint string and locator, a document
        /// context, or both.
        /// </summary>
        [DispId(140)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooser (long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection);
        [DispId(141)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooserEx (long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection, string hintString, [MarshalAs(UnmanagedType.Struct)] object hintLocator);
        [DispId(142)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooserWithContext (long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection, string documentResourceId);
        [DispId(143)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooserWithContextEx (long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection, string documentResourceId, string hintString, [MarshalAs(UnmanagedType.Struct)] object hintLocator);
        [DispId(144)] void ShowDocumentProperties (string resourceId);

        /// <summary>
        /// Pseudo-locator members. CanRecoverFromPseudoLocator is a bool test that pairs with
        /// RecoverLocatorFromPseudoLocator.
        /// </summary>
        [DispId(160)] bool CanRecoverFromPseudoLocator ([MarshalAs(UnmanagedType.Struct)] object pseudoLocator);
        [DispId(161)][return: MarshalAs(UnmanagedType.Struct)] object RecoverLocatorFromPseudoLocator ([MarshalAs(UnmanagedType.Struct)] object pseudoLocator);
        [DispId(162)][return: MarshalAs(UnmanagedType.Struct)] object PrepareToOpenResource ([MarshalAs(UnmanagedType.Struct)] object resourceLocator, bool getLatest, bool fetch, long openFor);
        [DispId(163)] string GetCachedFilePath (string resourceId, bool openForEdit);

        /// <summary>
        /// Login returns an int status, and GetLoginStatus reports the current state as an int too.
        /// </summary>
        [DispId(180)] int Login (string userName, string password);
        [DispId(181)] void Logout ();
        [DispId(182)] int GetLoginStatus ();

        /// <summary>
        /// GetLastErrorCode returns a 64-bit code, and LastErrorExplanation takes a language tag to
        /// select the text.
        /// </summary>
        [DispId(200)] long GetLastErrorCode ();
        [DispId(201)][return: MarshalAs(UnmanagedType.Struct)] object LastErrorExplanation (string languageTag);

        /// <summary>
        /// Generic extension members sit at ids from 1000 upward, apart from the topic blocks.
        /// GetData takes a task code with VARIANT arguments, while DoAction takes and returns plain
        /// strings.
        /// </summary>
        [DispId(1000)] [return: MarshalAs(UnmanagedType.Struct)] object GetData (long task, [MarshalAs(UnmanagedType.Struct)] object args);
        [DispId(1001)] string DoAction (string args);
        [DispId(1002)] IConnectable AsConnectable ();
    }//IConnector
}//ns
