using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using Autofac;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.Kit.Wpf;

namespace DalveRo.DS.Taskman
{
    /// <summary>
    /// This is the root COM-visible interface that DalveRo consumes.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("078CF7CB-5FAA-460E-82CD-C3CCDF7B6D9E")]
    public interface IAppSite
    {
        /// <summary>
        /// Represents this DS as an IConnectable
        /// </summary>
        /// <returns></returns>
        [DispId(0)]
        IConnectable AsConnectable();
    }

}
