/*
 * Declares a COM-visible dual interface with one method, through which a host passes logger, event
 * bus, images and nls services as untyped objects. The fixed Guid is the interface's COM identity,
 * so COM clients depend on it staying the same.
 */
using System;
using System.Runtime.InteropServices;

namespace DalveRo.DS.Common
{
    [ComVisible(true)]
    [Guid("68DE7736-6DC5-4A11-B627-A14EB23F25F2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IConnectable
    {
        [DispId(0)]
        void Connect(object logger, object eventBus, object images, object nls);
    }
}
