/*
 * Declares the dual COM interface of utility calls that Utilities implements, so COM clients can
 * bind either by vtable or by its fixed dispatch IDs. Results that are not booleans or numbers
 * come back as strings. In the implementation, several of these strings carry an error message,
 * with an empty string meaning success, and list results are JSON arrays.
 */
using System.Runtime.InteropServices;

namespace DalveRo
{
    [ComVisible(true)]
    [Guid("C5019F08-9AD1-4601-8C9B-DECE40A6CD75")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUtilities
    {
        [DispId(0x00)]
        void Initialize();

        [DispId(0x01)]
        void ShutDown();

        [DispId(0x02)]
        void GC();

        [DispId(0x03)]
        bool Is64BitProcess();

        [DispId(0x04)]
        bool PurgeTempFolder(string dirname);

        [DispId(0x05)]
        string SaveTempFile(string content, string ext);

        [DispId(0x06)]
        string ProgramDataFolder();

        [DispId(0x07)]
        double DpiScale();

        [DispId(0x08)]
        string ReadXmlProlog(string filepath, string rootElemName);

        /// <summary>
        /// The empty default for bakpath means no backup copy is made before the file is written.
        /// </summary>
        [DispId(0x09)]
        string SaveFile(string filepath, string content, string bakpath = "");

        [DispId(0x0A)]
        string DeleteFile(string filepath);

        [DispId(0x0B)]
        string MoveFile(string fromPath, string toPath);

        /// <summary>
        /// DispIds jump between groups, for example from 0x0B to 0x14 and from 0x1F to 0x1E.
        /// Late-bound clients depend on these exact values, so they must not be renumbered.
        /// </summary>
        [DispId(0x14)]
        string GetFileDropList();

        [DispId(0x15)]
        string GetDirDropList();

        [DispId(0x16)]
        string SetTextToClipboard(string txt);

        [DispId(0x17)]
        string SetFilesToClipboard(string filepaths);

        [DispId(0x1E)]
        string HashMD5(string filepath);

        [DispId(0x1F)]
        string AllFiles(string dirpath, string pattern);

        [DispId(0x28)]
        string ExcelFromCilpboard(object cfg);

        [DispId(0x32)]
        bool IsCtrlKeyDown();

        [DispId(0x33)]
        bool IsShiftKeyDown();

        [DispId(0x34)]
        bool IsAltKeyDown();

        [DispId(0x3C)]
        string CatalogToJson(string catalogPath);
    }
}
