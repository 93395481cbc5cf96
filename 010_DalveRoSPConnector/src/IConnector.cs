using System.Runtime.InteropServices;

using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Connector
{
    /**
     * This interface declaration is based on specified interface hierarchy that is defined in the recent ECLP
     *  Connector DTD.
     *
     * I define all functions in one interface, "IConnector."
     *  I keep the specified interface hierarchy only when I document each function.
     *  By default, this interface utilizes the IDispatch ('dual' in MIDL) of the COM interface by the
     *  ComInterfaceType.InterfaceIsDual.
     *
     * I keep the return type of each function the same as the COM type.
     * The current implementation assumes that all functions are executed in a single thread, which is the main
     *  caller of this object always functions. i.e., There is no multithreaded access to this object's func-
     *  tions by design.
     */

    /// <summary>Represents the SP connector's entry point. Implicit functions are omitted.</summary>
    /// <remarks><para>This connector interface is derived from the recent ECLP connector interface.</para></remarks>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("97432977-BBDF-49C1-9A88-5BE3AB95AD56")]
    public interface IConnector
    {
        #region 'Base' COM interface implementation

        /// <summary>Specifies instance, config and data locations.</summary>
        /// <param name="instanceLocation">Null</param>
        /// <param name="configLocation">Null</param>
        /// <param name="privateData">DalveRo's install directory</param>
        /// <returns>The connector</returns>
        [DispId(0x00)]
        IConnector Configure([MarshalAs(UnmanagedType.BStr)] string instanceLocation, [MarshalAs(UnmanagedType.BStr)] string configLocation, [MarshalAs(UnmanagedType.BStr)] string privateData);

        /// <summary>Gets connection information</summary>
        /// <returns>true for success</returns>
        [DispId(0x01)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool ConfigureAdapter([MarshalAs(UnmanagedType.BStr)] string configLocation);

        /// <summary>Reconfigures Connector after deactivating.</summary>
        /// <param name="configLocation">Now only pass null here</param>
        /// <returns>true for success</returns>
        [DispId(0x02)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool Reconfig([MarshalAs(UnmanagedType.BStr)] string configLocation);

        /// <summary>Sets an adapter ID for the Connector</summary>
        /// <param name="adapterInstanceId">0(- Default)</param>
        [DispId(0x14)]
        void SetAdapterInstanceId([In] int adapterInstanceId);

        /// <summary>Gets an adapter ID for the Connector</summary>
        [DispId(0x15)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetAdapterInstanceId();

        /// <summary>Sets a shared Connector Core instance</summary>
        /// <param name="core">null</param>
        [DispId(0x16)]
        void SetCoreInstance([MarshalAs(UnmanagedType.IDispatch)] [In] object core);

        /// <summary>Actives the connector.</summary>
        [DispId(0x17)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool Activate();

        /// <summary>Deactivates the connector</summary>
        [DispId(0x18)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool Deactivate();

        /// <summary>Shuts down the Connector</summary>
        [DispId(0x19)]
        void ShutDown();

        #endregion

        #region 'Resource Exchange' COM interface implementation

        /// <summary>Performs Check-In operation</summary>
        /// <remarks>An alias of nameof(DoAction) function with the CI_CHECKIN action</remarks>
        /// <param name="keepLock">
        /// true: keep the lock as if CheckOut has been done, false: removes the lock
        /// </param>
        /// <returns>Failure reason, Empty(type: string.Empty) if succeed</returns>
        [DispId(0x28)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DoCheckIn([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.VariantBool)] [In] bool keepLock);

        /// <summary>Performs CheckOut operation</summary>
        /// <remarks>An alias of nameof(DoAction) function with the CO_CHECKOUT action</remarks>
        /// <param name="getLatest">
        /// true: Get the latest version of a Resource, false: use the version specified in nameof(resourceId).
        /// </param>
        /// <returns>Failure reason, Empty(type: string.Empty) if succeed</returns>
        [DispId(0x29)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DoCheckOut([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.VariantBool)] [In] bool getLatest);

        /// <summary>Retrieves a Resource and dependents</summary>
        /// <param name="getLatest">
        /// true: Get the latest version of a Resource, false: use the version specified in nameof(resourceId).
        /// </param>
        /// <param name="getDependents">
        /// <para>
        /// Pass True to get a Resource’s dependent Resources, or False if you don’t want to get any dependent Resources.
        /// </para>
        /// </param>
        /// <returns>Failure reason, Empty(type: string.Empty) if succeed</returns>
        [DispId(0x2a)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DoFetch([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.VariantBool)] [In] bool getLatest, [MarshalAs(UnmanagedType.VariantBool)] [In] bool getDependents);

        /// <summary>Retrieves the account that locked the requested Resource</summary>
        /// <returns>
        /// Empty string if unlocked
        /// </returns>
        [DispId(0x2b)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLockingAccount([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Gets the lock status for a specific resource</summary>
        /// <returns>The lock status for a Resource: -1: Check unsuccessful, 0: Locked, 1: Not locked</returns>
        [DispId(0x2c)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetLockStatus([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Reverts a check out operation on the document</summary>
        /// <remarks>An alias of nameof(DoAction) function with the CO_REVERT action</remarks>
        /// <returns>Failure reason, Empty(type: string.Empty) if succeed</returns>
        [DispId(0x2d)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string RevertCheckOut([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Synchronizes the server-side repository and local Repository</summary>
        [DispId(0x2e)]
        void SynchronizeRepository();

        /// <summary>Imports a file to the repository</summary>
        /// <param name="filepath">
        /// Absolute file path of the file to import.
        /// </param>
        /// <param name="mimeTypes">
        /// Legacy (SAFEARRAY(VT_BSTR) containing MIME Type values.) (MIDL)
        /// </param>
        /// <param name="roles">
        /// Legacy (SAFEARRAY(VT_BSTR) containing Role values) (MIDL)
        /// </param>
        /// <param name="resourceId">Suggested Resource Id</param>
        /// <param name="hint">null</param>
        /// <returns>
        /// Failure reason: 'Retrieve the message that contains error code by using the GetLastErrorCode(), if the Resource Id is empty.'
        /// Success: resource Id of the imported Resource
        /// </returns>
        [DispId(0x2f)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DoImport([MarshalAs(UnmanagedType.BStr)] [In] string filepath, [Out] [MarshalAs(UnmanagedType.Struct)] [In] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] [In] [Out] object roles, [MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.BStr)] [In] string hint);

        #endregion

        #region 'Repository Reading' COM interface implementation

        /// <summary>Checks whether or not the Connector can actually retrieve a Resource</summary>
        [DispId(0x3c)]
        [return: MarshalAs(UnmanagedType.I8)]
        long CanRetrieveResource([MarshalAs(UnmanagedType.BStr)] [In] string resouceId);

        /// <summary>Checks if a specific Resource is available offline</summary>
        /// <returns>
        /// OFFLINE_STATUS.TRUE: Resource available offline
        /// OFFLINE_STATUS.FALSE:Resource not available offline
        /// </returns>
        [DispId(0x3d)]
        [return: MarshalAs(UnmanagedType.I8)]
        long DoesResourceExistOffline([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Gets the status of a Resource</summary>
        /// <returns>VALIDITY_STATUS</returns>
        [DispId(0x3e)]
        [return: MarshalAs(UnmanagedType.I8)]
        long GetValidityStatus([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        #endregion

        #region 'Locator Resolving' COM interface implementation

        /// <summary>Converts a Resource Id into a well-formed Resource Locator</summary>
        /// <returns>A well-formed Resource Locator</returns>
        [DispId(0x50)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ConvertDocResourceIdIntoResourceLocator([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.BStr)] [In] string documentResourceId);

        /// <summary>Converts an external Resource Locator into a Resource Id</summary>
        /// <param name="resourceId">String containing an Addressing Form of a Resource to be converted into a Resource Id.</param>
        /// <param name="documentResourceId">
        /// Resource Id of an edited document. Pass empty string if there is no document context.
        /// </param>
        /// <returns>
        /// An internal Resource Id of the requested Resource
        /// </returns>
        [DispId(0x51)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string InternalizeResourceId([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.BStr)] [In] string documentResourceId);

        /// <summary>Gets a list of all accepted Addressing Forms by the Connector</summary>
        [DispId(0x52)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetAcceptingAddressingForms();

        /// <summary>Gets a list of all exporting Addressing Forms by the Connector</summary>
        /// <returns>The Addressing Forms are IDs defined in the CRCL with the same values (enum CodedReference
        /// CodeList(CRCL)).</returns>
        [DispId(0x53)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetExportingAddressingForms();

        /// <summary>Creates a new Resource given a Resource Resource resource</summary>
        /// <param name="resource">
        /// A Resource resource is compensant to a SAFEARRAY of UInt8 value with some data embedded to the head of SAFEARRAY.
        /// </param>
        /// <param name="suggestedId">Suggested Resource Id of new Resource</param>
        /// <param name="contextDocumentId">Resource Id of an edited document. Pass empty string if there is no document context.</param>
        [DispId(0x54)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object NewResource([Out] [MarshalAs(UnmanagedType.Struct)] [In] object resource, [MarshalAs(UnmanagedType.BStr)] [In] string suggestedId, [MarshalAs(UnmanagedType.BStr)] [In] string contextDocumentId);

        /// <summary>Translates a Resource Id into an Addressing Form</summary>
        /// <remarks><para>A class of 'addressing form' is a 'locator' whether or not we call it a 'resource locator.'</para></remarks>
        /// <param name="crclIdentifier">the value from the CRCL enum(CodedReferenceCodeList).</param>
        /// <returns>Addressing Form of the Resource, Empty string if failed.</returns>
        [DispId(0x55)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string TranslateAddressingForm([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [In] int crclIdentifier);

        /// <summary>Retrieves a whole Resource with additional (offline) information (2014 NOV-28)</summary>
        /// <param name="crclIdentifier">the value from the CRCL enum(CodedReferenceCodeList).</param>
        /// <returns>
        /// Resource in CodedResourceData
        /// </returns>
        [DispId(0x56)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object TranslateResource([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [In] int crclIdentifier);

        /// <summary>Converts into Resource Id</summary>
        /// <returns>The normalized Resource Id, i.e, latest Version of the Resource Id.</returns>
        [DispId(0x57)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string NormalizeToDocResourceId([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Gets the latest version's Resource Id</summary>
        /// <returns>Document Resource Id</returns>
        [DispId(0x58)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLatestResourceId([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);
        
        /// <summary>Gets the original Resource Id of the non-latest Resource</summary>
        /// <returns>Document Resource Id</returns>
        [DispId(0x59)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetChronicleResourceId([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        #endregion

        #region 'Versioning' COM interface implementation

        /// <summary>Converts a locator into another locator</summary>
        /// <param name="resourceId">String containing a Resource Id or a Resource Locator</param>
        /// <param name="isSymbolic">specifies whether to convert into symbolic name or not</param>
        /// <param name="versionName">String containing the name of a specific version</param>
        /// <returns>A locator</returns>
        [DispId(0x64)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ConvertLocator([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.VariantBool)] [In] bool isSymbolic, [MarshalAs(UnmanagedType.BStr)] [In] string versionName);

        /// <summary>Gets a list of all available symbolic names</summary>
        [DispId(0x65)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetAllSymbolicNames();

        /// <summary>Gets a list of available versions</summary>
        [DispId(0x66)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetAvailableVersions([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Gets a Resource Address Type</summary>
        /// <param name="documentResourceId">
        /// A Resource Id of an edited document. There will be no document context if this value is the same as the resourceId.
        /// </param>
        /// <returns>
        /// <code>
        /// typedef enum _ResourceAddressType : LONG
        /// {
        ///  	RAT_INVALID_RESOURCE		= 0x00,
        ///  	RAT_REPOSITORY_LOCAL_ID		= LOCAL_REPOSITORY_ID,
        ///  	RAT_REPOSITORY_SHARED_ID	= SHARED_REPOSITORY_ID,
        /// } ResourceAddressType;
        /// </code>
        /// </returns>
        [DispId(0x67)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetRepositoryAddressType([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.BStr)] [In] string documentResourceId);

        /// <summary>Gets a Resource Address Type</summary>
        /// <returns>Same value of the GetRepositoryAddressType()</returns>
        [DispId(0x68)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetResourceRepositoryAddressType([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Determines whether or not the resource is the latest</summary>
        /// <returns>Whether the resource is the latest version</returns>
        [DispId(0x69)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsLatest([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);
        
        #endregion

        #region 'Metadata Access' COM interface implementation

        /// <summary>Retrieve general metadata information about the specified resource</summary>
        /// <returns>The GenericResourceInfo struct</returns>
        [DispId(0x78)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetGenericInfo([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Returns last change time of a specified Resource in UTC format</summary>
        [DispId(0x79)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLastChangeTime([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Returns a Resource's MIME type</summary>
        /// <returns>A Resource's MIME type, Empty string if failed</returns>
        [DispId(0x7a)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetResourceMimeType([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Returns a Resource name</summary>
        /// <returns>A Resource name, Empty string if failed</returns>
        [DispId(0x7b)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetResourceName([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        /// <summary>Returns a Resource’s Roles</summary>
        /// <returns>
        /// <para>A Resource’s Role, Empty array if failed</para>
        /// <para>Legacy (a SAFEARRAY that holds type VT_BSTR containing returned Role values)</para>
        /// </returns>
        [DispId(0x7c)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetResourceRoles([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        #endregion

        #region 'UI Support' COM interface implementation

        /// <summary>Displays a generic resource chooser</summary>
        /// <param name="task">CHOOSER_TASK enum</param>
        /// <param name="mimeTypes">
        /// Optional parameter that is used to customize the list of accepted MIME types.
        /// </param>
        /// <param name="resourceRoles">
        /// Optional parameter that is used to customize the list of accepted Resource Roles.
        /// </param>
        /// <param name="multipleSelection">
        /// Indicates whether a user is allowed to select multiple Resources in the chooser dialog or not.
        /// </param>
        /// <returns>
        /// '${List of Resource Locators in Microsoft standard URI format that are selected by a user, separated by space}.'
        /// 
        /// Ex) "a1://r1.x1 a2://r2.x2"
        /// </returns>
        [DispId(0x8c)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ShowChooser([In] long task, object mimeTypes, object resourceRoles, [MarshalAs(UnmanagedType.VariantBool)] [In] bool multipleSelection);

        /// <summary>Displays a generic resource chooser allowing a hint string and locator</summary>
        /// <param name="task"> TYPE: See CHOOSER_TASK enum. </param>
        /// <param name="mimeTypes">
        /// Optional parameter that is used to customize the list of accepted MIME types.
        /// 
        /// Type: SAFEARRAY(VT_BSTR)
        /// </param>
        /// <param name="resourceRoles">
        /// Optional parameter that is used to customize the list of accepted Resource Roles.
        /// 
        /// SAFEARRAY(VT_BSTR)
        /// </param>
        /// <param name="multipleSelection">
        /// Indicates whether a user is allowed to select multiple Resources in the chooser dialog or not.
        /// </param>
        /// <param name="hintString">
        /// Optional parameter that is used to customize the text of the hint section in the chooser dialog.
        /// </param>
        /// <param name="hintLocator">
        /// Resource Id or Locator of a document resouce specificed by hintLocator. Pass "0" if local file system.
        /// </param>
        /// <returns>
        /// '${List of Resource Locators in Microsoft standard URI format that are selected by a user, separated by space}. </returns>
        [DispId(0x8d)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ShowChooserEx([In] long task, [MarshalAs(UnmanagedType.Struct)] [In] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] [In] object resourceRoles, [MarshalAs(UnmanagedType.VariantBool)] [In] bool multipleSelection, [MarshalAs(UnmanagedType.BStr)] [In] string hintString, [MarshalAs(UnmanagedType.Struct)] [In] object hintLocator);

        /// <summary>Displays a generic resource choose</summary>
        /// <param name="task">
        /// Type: CHOOSER_TASK enum
        /// </param>
        /// <param name="mimeTypes">
        /// Optional parameter that is used to customize the list of accepted MIME types.
        /// </param>
        /// <param name="resourceRoles">
        /// Optional parameter that is used to customize the list of accepted Resource Roles.
        /// </param>
        /// <param name="multipleSelection">
        /// Indicates whether a user is allowed to select multiple Resources in the chooser dialog or not
        /// </param>
        /// <param name="documentResourceId">
        /// Resource Id of an edited document.
        /// </param>
        /// <returns>
        /// '${List of Resource Locators in Microsoft standard URI format that are selected by a user, separated by space}. </returns>
        [DispId(0x8e)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ShowChooserWithContext([In] long task, [MarshalAs(UnmanagedType.Struct)] [In] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] [In] object resourceRoles, [MarshalAs(UnmanagedType.VariantBool)] [In] bool multipleSelection, [MarshalAs(UnmanagedType.BStr)] [In] string documentResourceId);

        /// <summary>Displays a generic resource chooser</summary>
        /// <param name="task">
        /// Type: CHOOSER_TASK enum
        /// </param>
        /// <param name="mimeTypes">
        /// Optional parameter that is used to customize the list of accepted MIME types.
        /// SAFEARRAY(VT_BSTR).
        /// </param>
        /// <param name="resourceRoles">
        /// Optional parameter that is used to customize the list of accepted Resource Roles.
        /// SAFEARRAY(VT_BSTR).
        /// </param>
        /// <param name="multipleSelection">
        /// Indicates whether a user is allowed to select multiple Resources in the chooser dialog or not.
        /// </param>
        /// <param name="documentResourceId">
        /// documentResourceId is a Resource Id without any version number.
        /// </param>
        /// <param name="hintString">
        /// Optional parameter that is used to customize the text of the hint section in the chooser dialog.
        /// </param>
        /// <param name="hintLocator">
        /// Resource Id or Locator of a document resouce specificed by hintLocator. Pass "0" if local file system.
        /// </param>
        /// <returns>
        /// '${List of Resource Locators in Microsoft standard URI format that are selected by a user, separated by space}. </returns>
        [DispId(0x8f)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ShowChooserWithContextEx([In] long task, [MarshalAs(UnmanagedType.Struct)] [In] object mimeTypes, [MarshalAs(UnmanagedType.Struct)] [In] object resourceRoles, [MarshalAs(UnmanagedType.VariantBool)] [In] bool multipleSelection, [MarshalAs(UnmanagedType.BStr)] [In] string documentResourceId, [MarshalAs(UnmanagedType.BStr)] [In] string hintString, [MarshalAs(UnmanagedType.Struct)] [In] object hintLocator);

        /// <summary>Shows the Resource Properties dialog for the specified Resource</summary>
        [DispId(0x90)]
        void ShowDocumentProperties([MarshalAs(UnmanagedType.BStr)] [In] string resourceId);

        #endregion

        #region 'Locator Recovery' COM interface implementation

        /// <summary>If a pseudo Locator, it is possible to revocer a true Locator; returns true if you can, false otherwise</summary>
        /// <param name="pseudoLocator">PseudoLocator</param>
        /// <returns>True or False</returns>
        [DispId(0xa0)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool CanRecoverFromPseudoLocator([MarshalAs(UnmanagedType.Struct)] [In] object pseudoLocator);

        /// <summary>If ... the true Locator will be returned; it not, the PseudoLocator will be returned</summary>
        /// <param name="pseudoLocator">PseudoLocator</param>
        /// <returns>True Locator</returns>
        [DispId(0xa1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object RecoverLocatorFromPseudoLocator([MarshalAs(UnmanagedType.Struct)] [In] object pseudoLocator);

        /// <summary>Preprare to open resource</summary>
        /// <param name="resourceLocator">Resource Locator is same as an Addressing Form.</param>
        /// <param name="getLatest">Pass True to get the latest version of the Resource specified by Resource Locator.</param>
        /// <param name="fetch">Pass True to force the Connector to get a local copy.</param>
        /// <param name="openFor">A value specified in OPEN_FOR in which a Resource will be opened.</param>
        /// <returns>Resource Locator in the Locator that has the version specified.</returns>
        [DispId(0xa2)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object PrepareToOpenResource([MarshalAs(UnmanagedType.Struct)] [In] object resourceLocator, [MarshalAs(UnmanagedType.VariantBool)] [In] bool getLatest, [MarshalAs(UnmanagedType.VariantBool)] [In] bool fetch, [In] long openFor);

        /// <summary>Gets the file path of the local Resource</summary>
        /// <param name="openForEdit">Pass True if the document has been checked-out or will be checked-out</param>
        /// <returns>The file path of the local Resource</returns>
        [DispId(0xa3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCachedFilePath([MarshalAs(UnmanagedType.BStr)] [In] string resourceId, [MarshalAs(UnmanagedType.VariantBool)] [In] bool openForEdit);
        #endregion
        
        #region 'Login' COM interface implementation

        /// <summary>Logs in to the Repository</summary>
        /// <returns>
        /// LOGIN_STATUS.LOGIN_STATUS_FAILED:LOGIN_STATUS.LOGIN_STATUS_FAILED
        /// LOGIN_STATUS.LOGIN_STATUS_NOT_LOGGED_IN: LOGIN_STATUS.LOGIN_STATUS_NOT_LOGGED_IN
        /// LOGIN_STATUS.LOGIN_STATUS_LOGGED_IN: LOGIN_STATUS.LOGIN_STATUS_LOGGED_IN
        /// </returns>
        [DispId(0xb4)]
        [return: MarshalAs(UnmanagedType.I4)]
        int Login([MarshalAs(UnmanagedType.BStr)] [In] string userName, [MarshalAs(UnmanagedType.BStr)] [In] string password);

        /// <summary>Logs out of the Repository</summary>
        [DispId(0xb5)]
        void Logout();

        /// <summary>Gets a current login status</summary>
        /// <returns>LOGIN_STATUS</returns>
        [DispId(0xb6)]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetLoginStatus();

        #endregion

        #region 'Common' COM interface implementation
        
        /// <summary>Returns the error code of the latest error</summary>
        /// <returns>The error code of the latest error</returns>
        [DispId(0xc8)]
        [return: MarshalAs(UnmanagedType.I8)]
        long GetLastErrorCode();

        /// <summary>Gets an explanation of the latest error</summary>
        /// <returns>An explanation of the latest error</returns>
        [DispId(0xc9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object LastErrorExplanation([MarshalAs(UnmanagedType.BStr)] [In] string languageTag);

        /// <summary>Gets data</summary>
        /// <param name="task">TASK_DATA</param>
        [DispId(0x3e8)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetData([In] long task, [MarshalAs(UnmanagedType.Struct)] [In] object args);

        /// <summary>Executes a function</summary>
        /// <returns>
        /// Error reason in String
        /// Empty string if no error
        /// </returns>
        [DispId(0x3e9)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string DoAction([MarshalAs(UnmanagedType.BStr)] [In] string args);

        /// <summary>Returns the site location (absolute URI of SP site)</summary>
        [DispId(0x7d0)]
        string SiteLocation { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>Shows dashboard</summary>
        [DispId(0x7d1)]
        void ShowDashboard();

        /// <summary>Shows configuration management page</summary>
        [DispId(0x7d2)]
        void ShowConfigManager();

        #endregion
    }
}
