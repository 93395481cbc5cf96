/*
 * Hosts the MathML renderer as a COM-visible Windows Forms control that a host drives through
 * ISite. Initialize parses the JSON settings, starts XPCOM from the configured Firefox path,
 * builds the browser and logger, and hands them to a Renderer; it then adds the browser and
 * navigates to the configured URL. Preview and Render forward to the renderer. ShutDown, which
 * also runs when the control's handle is destroyed, tears the renderer down once and clears the
 * control.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Gecko;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

using Ins = System.Runtime.InteropServices;

namespace DalveRo.MathML
{
    /// <summary>
    /// ClassInterfaceType.None exposes only ISite to COM clients, with this GUID as the class id.
    /// </summary>
    [Ins.ComVisible(true)]
    [Guid("6CC41AB9-AEF2-4E12-ADA0-4CE9D4872BCF")]
    [Ins.ClassInterface(ClassInterfaceType.None)]
    public class Site : UserControl, ISite
    {
        [DllImport("SHCore.dll", SetLastError = true)]
        private static extern void GetProcessDpiAwareness(IntPtr hprocess, out PROCESS_DPI_AWARENESS awareness);

        [DllImport("SHCore.dll", SetLastError = true)]
        private static extern bool SetProcessDpiAwareness(PROCESS_DPI_AWARENESS awareness);

        private enum PROCESS_DPI_AWARENESS
        {
            Process_DPI_Unaware = 0,
            Process_System_DPI_Aware = 1,
            Process_Per_Monitor_DPI_Aware = 2,
        }

        ////////

        private Renderer fRenderer;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        ////////

        public Site()
        {
            //MUST be called before InitializeComponent.
            _InitializeDpi();

            InitializeComponent();
        }

        private void _InitializeDpi()
        {
            // Failures, such as SHCore.dll or its entry points being unavailable, are swallowed so
            // construction still proceeds.
            try
            {
                var current_proc = Process.GetCurrentProcess();
                PROCESS_DPI_AWARENESS dpi;
                GetProcessDpiAwareness(current_proc.Handle, out dpi);

                if (dpi == PROCESS_DPI_AWARENESS.Process_DPI_Unaware)
                {
                    SetProcessDpiAwareness(PROCESS_DPI_AWARENESS.Process_DPI_Unaware);
                }
            }
            catch (Exception ex)
            {
            }
        }

        //////// ISite

        public void Initialize(string json, object external, object xwin)
        {
            //Do not use [STAThread]. Gecko (Winforms) does not work at all.
            var settings = _CreateSettings(json);
            // xwin arrives as an object; the dynamic cast converts it to IntPtr at runtime and
            // throws if the value cannot be converted.
            _InstallRenderer(external, settings, (IntPtr)(dynamic)xwin);
        }

        public void ShutDown()
        {
            // fRenderer is nulled after shutdown, so a second ShutDown from OnHandleDestroyed, or
            // any later Preview or Render, does nothing.
            fRenderer?.ShutDown();
            fRenderer = null;

            // Removes the browser control that _InstallGecko added.
            Controls.Clear();
        }

        public void Preview(string id, string mathml)
        {
            fRenderer?.Preview(id, mathml);
        }

        public void Render(string id, string mathml)
        {
            fRenderer?.Render(id, mathml);
        }

        //////// private

        private static Settings _CreateSettings(string json)
        {
            // The Settings fields map to the JSON keys url, ff_path, ss_path, log_path and debug.
            return json.ReadText<Settings>();
        }

        //////// Renderer

        private void _InstallRenderer(object external, Settings settings, IntPtr xwin)
        {
            // Order matters: the Renderer subscribes to Navigated before _InstallGecko navigates,
            // so the first page load gets the call_host listener.
            var gecko = _CreateGecko(settings);
            var logger = _CreateLogger(settings);
            fRenderer = new Renderer(external, gecko, logger, settings.SnapshotDir, xwin);

            _InstallGecko(settings, gecko);
        }

        private GeckoWebBrowser _CreateGecko(Settings settings)
        {
            // XPCOM has to be initialized before a GeckoWebBrowser is created.
            Xpcom.Initialize(settings.FireFoxPath);
            return new GeckoWebBrowser
            {
                Name = "gecko",
                Dock = DockStyle.Fill,
            };
        }

        private SeriLogger _CreateLogger(Settings settings)
        {
            // Logging is enabled only when the debug setting is true.
            return new SeriLogger(settings.LogPath)
            {
                IsEnabled = settings.Debug
            };
        }

        //////// Gecko

        private void _InstallGecko(Settings settings, GeckoWebBrowser gecko)
        {
            Controls.Add(gecko);
            // UriString throws if the url setting is missing or not absolute.
            gecko.Navigate(settings.UriString);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Shutting down here releases the browser and logger when the host destroys the
            // window, even without an explicit ShutDown call.
            ShutDown();

            base.OnHandleDestroyed(e);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
