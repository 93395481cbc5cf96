using System.Runtime.InteropServices;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.WorkSet {

	/// <summary>
	/// Defines a view site.
	/// </summary>
	[ComVisible(true)]
	[Guid("8E620EFD-AEF6-488A-A71E-27BC5E3D5981")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IViewSite {


		/// <summary>
		/// Wraps the current <see cref="IViewSite"/> instance as a <see cref="IConnectable"/>
		/// object.
		/// </summary>
		/// <returns>The current view site as a <see cref="IConnectable"/> object</returns>
		[DispId(0)]
		IConnectable AsConnectable();


		/// <summary>
		/// Executes custom action code.
		/// </summary>
		[DispId(1)]
		string Execute(object args);
	}
}
