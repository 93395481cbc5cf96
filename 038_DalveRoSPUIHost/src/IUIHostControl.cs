/*
 * Declares a dual COM interface through which a caller hands a WPF element to the control for
 * display and later removes it, with fixed dispatch numbers.
 */
using System.Windows;

namespace DalveRo.SP.UIHost
{
   [System.Runtime.InteropServices.GuidAttribute("FBA94A22-7A59-411D-9896-2A8D49B73FE7")]
   [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
   [System.Runtime.InteropServices.ComVisible(true)]
   public interface IUIHostControl
   {
      #region methods    
      [System.Runtime.InteropServices.DispId(0x00000000)]
      void Attach(UIElement childUI);
      [System.Runtime.InteropServices.DispId(0x00000001)]
      void Detach();
      #endregion
   }      
}
