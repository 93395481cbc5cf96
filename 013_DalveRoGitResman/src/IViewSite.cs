/*
 * Declares a dual COM interface whose four members, each with a fixed dispatch ID, let a COM host
 * drive a view's lifecycle.
 */
using System;
using System.Runtime.InteropServices;

namespace DalveRo.Git.Resman {
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("F902A154-2695-41CD-9D69-0A4DBB71FB61")]
    public interface IViewSite {
        [DispId(0)]
        void Initialize(Object env);

        [DispId(1)]
        void ShutDown();

        [DispId(2)]
        void Connect(Object detailSite);

        [DispId(3)]
        void StartUp();
    };
}
