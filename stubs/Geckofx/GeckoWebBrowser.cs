// Stand-in for GeckoFX's GeckoWebBrowser, the WinForms control around the Gecko browser engine (not
// served, and a browser engine is not rebuilt). It loads no page: Navigate records the address and
// reports the navigation; scripts handed to the page (AutoJSContext.EvaluateScript) are recorded in
// Scripts; PostMessage is the page's side, delivering a message to the listener registered under its
// event name, as the page's script does when it dispatches a message event.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Gecko
{
    public class GeckoNavigatedEventArgs : EventArgs
    {
    }

    public class GeckoWindow
    {
        internal GeckoWindow(GeckoWebBrowser browser)
        {
            Browser = browser;
        }

        internal GeckoWebBrowser Browser { get; }
    }

    public class GeckoWebBrowser : Control
    {
        private readonly Dictionary<string, Action<string>> fListeners = new Dictionary<string, Action<string>>();

        public GeckoWebBrowser()
        {
            Window = new GeckoWindow(this);
        }

        public event EventHandler<GeckoNavigatedEventArgs> Navigated;

        public GeckoWindow Window { get; }

        private Uri fUrl;

        public List<string> Scripts { get; } = new List<string>();

        public void Navigate(string url)
        {
            fUrl = new Uri(url);
            Navigated?.Invoke(this, new GeckoNavigatedEventArgs());
        }

        public void AddMessageEventListener(string eventName, Action<string> action)
        {
            fListeners[eventName] = action;
        }

        public void RemoveMessageEventListener(string eventName)
        {
            fListeners.Remove(eventName);
        }

        public void PostMessage(string eventName, string data)
        {
            if (fListeners.TryGetValue(eventName, out var action))
            {
                action(data);
            }
        }
    }
}
