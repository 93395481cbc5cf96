/*
 * Declares a dual, COM-visible interface through which a view returns its connectable side via
 * AsConnectable.
 */
using System.Runtime.InteropServices;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.TaskSet
{
  /// <summary>Interface implemented by DalveRo Views</summary>
  [Guid("53CAE58E-F182-44E0-8065-C01C5B1672DC")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  [ComVisible(true)]
  public interface IViewSite
  {
    [DispId(0)]IConnectable AsConnectable();
  }
}
