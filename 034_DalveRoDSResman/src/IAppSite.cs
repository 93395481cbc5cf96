/*
 * COM-visible dual interface with a fixed GUID, so callers may use either vtable or IDispatch
 * calls.
 */
using System;
using System.Runtime.InteropServices;
using DalveRo.DS.Common;

namespace DalveRo.DS.Resman {
	[ComVisible(true)]
	[Guid("13C8DE8A-57C4-4E4F-A326-92073CE53BE9")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAppSite {
		/// <summary>
		/// Dispatch ID 0 makes AsConnectable the default member for late-bound callers.
		/// </summary>
		[DispId(0)]
		IConnectable AsConnectable();
	}
}
