// Part of the stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: finds the
// UI thread that events and command notifications are handed to.
using System.Threading;

namespace Microsoft.Practices.Prism
{
    internal static class UiContext
    {
        /// <summary>
        /// The calling thread's context when it is a UI thread's (a WPF Dispatcher's or a WinForms
        /// message loop's), else null: other contexts, such as a test runner's, would only move the
        /// work to a pool thread.
        /// </summary>
        public static SynchronizationContext Capture()
        {
            var context = SynchronizationContext.Current;
            if (context == null)
            {
                return null;
            }
            switch (context.GetType().FullName)
            {
                case "System.Windows.Threading.DispatcherSynchronizationContext":
                case "System.Windows.Forms.WindowsFormsSynchronizationContext":
                    return context;
                default:
                    return null;
            }
        }
    }
}
