/*
 * A dual COM interface whose single Connect call, dispatch id 0, hands four untyped objects to the
 * implementer.
 */
using System;
using System.Runtime.InteropServices;

namespace DalveRo.Kit
{
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    [ComVisible( true )]
    [Guid( "68DE7736-6DC5-4A11-B627-A14EB23F25F2" )]
    public interface IConnectable
    {
        [DispId( 0 )]
        void Connect( object logger, object eventBus, object images, object nls );
    }
}
