/*
 * Declares the dual COM interface for a bootstrap object, covering initialize and shut down,
 * collecting and loading assemblies, and starting, styling and stopping a WPF application. Its
 * fixed Guid and DispIds let COM clients bind either by vtable or by dispatch ID.
 */
using System.Runtime.InteropServices;

namespace DalveRo
{
    [ComVisible(true)]
    [Guid("EC71C88B-2F48-4471-BA6B-2BE09F23CB84")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IBootStrap
    {
        [DispId(0x00)]
        void Initialize(object env);

        [DispId(0x01)]
        void ShutDown();

        [DispId(0x02)]
        void CollectFrom(string dirPath);

        [DispId(0x03)]
        void Collect(string asmName, string filepath);

        [DispId(0x04)]
        bool IsLoaded(string asmName);

        [DispId(0x05)]
        void Load(string asmPaths);

        [DispId(0x0A)]
        bool StartWpfApp();

        [DispId(0x0B)]
        void ShutdownWpfApp();

        [DispId(0x0C)]
        void LoadWpfStyle(string stylePath);

        [DispId(0x0D)]
        void ToggleFCE(bool value);

    }
}
