using System.Runtime.InteropServices;
using DalveRo.DS.Common;

namespace DalveRo.DS
{
  /// <summary>
  /// COM-visible dual interface; the GUID and dispatch ids fix its binary contract for COM callers
  /// and must stay unchanged.
  /// </summary>
  [ComVisible(true)]
  [Guid("285FC653-F203-4F97-B48C-E13CCADC1BE6")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IApp
  {
    #region Public Methods

    /// <summary>
    /// Load the plug-in.
    /// </summary>
    /// <param name="asmPath">Assembly path. This is primarily to support older versions of DalveRo.</param>
    [DispId(0)]
    void LoadAssembly(string asmPath);

    [DispId(10)]
    void Initialize(object data);

    [DispId(11)]
    void Connect(IConnectable target);

    [DispId(12)]
    void Shutdown();

    [DispId(13)]
    string Run(object args);

    /// <summary>
    /// Dispatch ids 1000 and up are kept apart from the plug-in life-cycle calls.
    /// </summary>
    [DispId(1000)]
    void GC();

    [DispId(1001)]
    void Dump();
    #endregion
  }
}
