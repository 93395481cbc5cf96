/*
 * Declares the dual COM interface through which the editor reaches this connector. Callers can
 * bind by DispId through IDispatch or through the vtable in declaration order, so DispIds, member
 * order and signatures must stay as they are or callers break. The DispIds fall in blocks of
 * twenty: setup, lifetime, resource actions, status, ids and addressing, versions, resource info,
 * choosers, opening, login and errors. GetData, DoAction and AsConnectable sit from 1000.
 * Parameters and results typed object with UnmanagedType.Struct cross as VARIANTs.
 */
using System.Runtime.InteropServices;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.Connector {
    /// <summary>
    /// The editor's repository-connector API as this connector serves it. The members and DispIds
    /// are the editor's connector contract; the types follow ConnectorBase, whose members implement
    /// it.
    /// </summary>
    [ComVisible(true), Guid("F0A6D4DA-284C-4D88-BA9D-0D7035E7B432"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IConnector {
        /// <summary>
        /// Configure hands back the connector as an IConnector. ConfigureAdapter and Reconfig
        /// report success as a bool.
        /// </summary>
        [DispId(00)] IConnector Configure(string instanceLocation, string configLocation, string privateData);
        [DispId(01)] bool ConfigureAdapter(string configLocation);
        [DispId(02)] bool Reconfig(string configLocation);

        /// <summary>
        /// The adapter instance id is set and read back through this pair. SetCoreInstance takes
        /// the core as a plain object.
        /// </summary>
        [DispId(20)] void SetAdapterInstanceId(int adapterInstanceId);
        [DispId(21)] int GetAdapterInstanceId();
        [DispId(22)] void SetCoreInstance(object core);
        [DispId(23)] bool Activate();
        [DispId(24)] bool Deactivate();
        [DispId(25)] void ShutDown();

        /// <summary>
        /// The resource actions take the resource id first with flags as bools; all but the lock
        /// status return strings.
        /// </summary>
        [DispId(40)] string DoCheckIn(string resourceId, bool keepLock);
        [DispId(41)] string DoCheckOut(string resourceId, bool getLatest);
        [DispId(42)] string DoFetch(string resourceId, bool getLatest, bool getDependents);
        [DispId(43)] string GetLockingAccount(string resourceId);
        [DispId(44)] int GetLockStatus(string resourceId);
        [DispId(45)] string RevertCheckOut(string resourceId);
        [DispId(46)] void SynchronizeRepository();
        /// <summary>
        /// DoImport takes mime types and roles as VARIANTs, with the target id and a hint as
        /// strings.
        /// </summary>
        [DispId(47)] string DoImport(string filepath, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object roles, string resourceId, string hint);

        /// <summary>
        /// Status queries answer with ints, not bools.
        /// </summary>
        [DispId(60)] int CanRetrieveResource(string resouceId);
        [DispId(61)] int DoesResourceExistOffline(string resourceId);
        [DispId(62)] int GetValidityStatus(string resourceId);

        /// <summary>
        /// Several members take a documentResourceId alongside the resource id; structured results
        /// return as VARIANTs.
        /// </summary>
        [DispId(80)][return: MarshalAs(UnmanagedType.Struct)] object ConvertDocResourceIdIntoResourceLocator(string resourceId, string documentResourceId);
        [DispId(81)] string InternalizeResourceId(string resourceId, string documentResourceId);
        [DispId(82)][return: MarshalAs(UnmanagedType.Struct)] object GetAcceptingAddressingForms();
        [DispId(83)][return: MarshalAs(UnmanagedType.Struct)] object GetExportingAddressingForms();
        [DispId(84)][return: MarshalAs(UnmanagedType.Struct)] object NewResource([MarshalAs(UnmanagedType.Struct)] object resource, string suggestedId, string contextDocumentId);
        [DispId(85)] string TranslateAddressingForm(string resourceId, int crclIdentifier);
        [DispId(86)][return: MarshalAs(UnmanagedType.Struct)] object TranslateResource(string resourceId, int crclIdentifier);
        [DispId(87)] string NormalizeToDocResourceId(string resourceId);
        [DispId(88)] string GetLatestResourceId(string resourceId);
        [DispId(89)] string GetChronicleResourceId(string resourceId);

        /// <summary>
        /// Version lookups; ConvertLocator chooses between a symbolic and a plain version name
        /// through isSymbolic.
        /// </summary>
        [DispId(100)][return: MarshalAs(UnmanagedType.Struct)] object ConvertLocator(string resourceId, bool isSymbolic, string versionName);
        [DispId(101)][return: MarshalAs(UnmanagedType.Struct)] object GetAllSymbolicNames();
        [DispId(102)][return: MarshalAs(UnmanagedType.Struct)] object GetAvailableVersions(string resourceId);
        [DispId(103)][return: MarshalAs(UnmanagedType.Struct)] object GetRepositoryAddressType(string resourceId, string documentResourceId);
        [DispId(104)][return: MarshalAs(UnmanagedType.Struct)] object GetResourceRepositoryAddressType(string resourceId);
        [DispId(105)] bool IsLatest(string resourceId);

        [DispId(120)][return: MarshalAs(UnmanagedType.Struct)] object GetGenericInfo(string resourceId);
        [DispId(121)] string GetLastChangeTime(string resourceId);
        [DispId(122)] string GetResourceMimeType(string resourceId);
        [DispId(123)] string GetResourceName(string resourceId);
        [DispId(124)][return: MarshalAs(UnmanagedType.Struct)] object GetResourceRoles(string resourceId);

        /// <summary>
        /// task is a long, like the codes in ChooserTask, whose Convert reads a mimeTypes value
        /// with hasNext and next. The variants add a hint string and locator, a document context,
        /// or both.
        /// </summary>
        [DispId(140)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooser(long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection);
        [DispId(141)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooserEx(long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection, string hintString, [MarshalAs(UnmanagedType.Struct)] object hintLocator);
        [DispId(142)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooserWithContext(long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection, string documentResourceId);
        [DispId(143)][return: MarshalAs(UnmanagedType.Struct)] object ShowChooserWithContextEx(long task, [MarshalAs(UnmanagedType.Struct)] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] object resourceRoles, bool multipleSelection, string documentResourceId, string hintString, [MarshalAs(UnmanagedType.Struct)] object hintLocator);
        [DispId(144)] void ShowDocumentProperties(string resourceId);

        [DispId(160)] bool CanRecoverFromPseudoLocator([MarshalAs(UnmanagedType.Struct)] object pseudoLocator);
        [DispId(161)][return: MarshalAs(UnmanagedType.Struct)] object RecoverLocatorFromPseudoLocator([MarshalAs(UnmanagedType.Struct)] object pseudoLocator);
        /// <summary>
        /// openFor is a long, and the locator both comes in and goes out as a VARIANT.
        /// </summary>
        [DispId(162)][return: MarshalAs(UnmanagedType.Struct)] object PrepareToOpenResource([MarshalAs(UnmanagedType.Struct)] object resourceLocator, bool getLatest, bool fetch, long openFor);
        [DispId(163)] string GetCachedFilePath(string resourceId, bool openForEdit);

        [DispId(180)] int Login(string userName, string password);
        [DispId(181)] void Logout();
        [DispId(182)] int GetLoginStatus();

        /// <summary>
        /// A caller asks for the last error code, then for an explanation in a given language tag.
        /// </summary>
        [DispId(200)] int GetLastErrorCode();
        [DispId(201)][return: MarshalAs(UnmanagedType.Struct)] object LastErrorExplanation(string languageTag);

        /// <summary>
        /// Numbered from 1000, clear of the blocks of twenty above; GetData shares the long task
        /// type with the choosers.
        /// </summary>
        [DispId(1000)][return: MarshalAs(UnmanagedType.Struct)] object GetData(long task, [MarshalAs(UnmanagedType.Struct)] object args);
        [DispId(1001)] string DoAction(string args);
        [DispId(1002)] IConnectable AsConnectable();
    }
}
