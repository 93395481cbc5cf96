// Part of the stand-in for Prism 4's logging (Microsoft.Practices.Prism.Logging), which no registry
// serves: the logger a bootstrapper uses when it creates none of its own.
using System.Diagnostics;

namespace Microsoft.Practices.Prism.Logging
{
    public class TraceLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Trace.WriteLine(string.Format("{0}: {1}", category, message));
        }
    }
}
