/*
 * Declares the dual COM interface that Api implements; the fixed DispIds let hosts call these four
 * methods late-bound through IDispatch or early-bound.
 */
using System;
using System.Runtime.InteropServices;

namespace DalveRo.Workbench
{
    [ComVisible(true)]
    [Guid("3DE7C2DE-FE65-4491-B65A-E04E96C7265A")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IApi
    {
        [DispId(0)]
        void Initialize(object cfg);

        [DispId(1)]
        void ShutDown();

        [DispId(2)]
        string SelectPaths(string paths, object nls);

        [DispId(3)]
        void Package(string dirs, object nls);
    }
}
