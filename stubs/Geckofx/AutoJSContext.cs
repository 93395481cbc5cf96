// Stand-in for GeckoFX's AutoJSContext (a script context on a page window). There is no script
// engine: the script is handed to the page stand-in (recorded in GeckoWebBrowser.Scripts) and yields
// no value.
using System;

namespace Gecko
{
    public sealed class AutoJSContext : IDisposable
    {
        private GeckoWindow fWindow;

        public AutoJSContext(GeckoWindow window)
        {
            fWindow = window;
        }

        public void EvaluateScript(string javascript, out string result)
        {
            fWindow.Browser.Scripts.Add(javascript);
            result = string.Empty;
        }

        public void Dispose()
        {
            fWindow = null;
        }
    }
}
