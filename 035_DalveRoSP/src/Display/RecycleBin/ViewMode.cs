/*
 * Recycle bin view states, including remote work, confirmation and error.
 */
namespace DalveRo.SP.Display.RecycleBin {

  internal enum ViewMode {
    Initialized,
    Remoting,
    Display,
    Confirm,
    Error
  }
}
