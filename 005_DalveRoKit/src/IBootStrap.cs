/*
 * A dual COM interface with a fixed GUID, so COM clients can bind early or dispatch Initialize and
 * ShutDown by ids 0 and 1.
 */
using System;
using System.Runtime.InteropServices;

namespace DalveRo.Kit
{
    [InterfaceType( ComInterfaceType.InterfaceIsDual )]
    [ComVisible( true )]
    [Guid( "B394564F-0D17-443A-A3A3-00162FC5FE42" )]
    public interface IBootStrap
    {
        [DispId( 0 )]
        void Initialize( object env );

        [DispId( 1 )]
        void ShutDown();
    }
}
